/*
 * Defines the JSON shapes that Json.NET reads for a full game listing with its moves. GameItem is
 * built from the resulting SrNetworkListMovesFullReturn.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using com.belvaro;

public class SrNetworkFullGameClientData
{
	/// <summary>
	/// Both seats default to the starting authority when the client data omits them.
	/// </summary>
	public int p1auth = GameStateInitializer.StartAuthority;
	public int p2auth = GameStateInitializer.StartAuthority;
}

public class SrNetworkFullGameMmData
{
	public string[] expansions;
}

public class SrNetworkFullGame
{
	/// <summary>
	/// Required.Always makes Json.NET throw during deserialization if the property is missing or
	/// null.
	/// </summary>
	[JsonProperty(Required = Required.Always)]
	public int gameid;

	[JsonProperty(Required = Required.Always)]
	public DateTime lastturntime;

	[JsonProperty(Required = Required.Always)]
	public string rowversion;

	[JsonProperty(Required = Required.Always)]
	public string player1name;

	[JsonProperty(Required = Required.Always)]
	public string player2name;

	[JsonProperty(Required = Required.Always)]
	public int gameseed;

	[JsonProperty(Required = Required.Always)]
	public int lastmoveorder;

	[JsonProperty(Required = Required.Always)]
	public int currentplayeridx;

	[JsonProperty(Required = Required.Always)]
	public int winneridx;

	[JsonProperty(Required = Required.Always)]
	public string endreason;

	[JsonProperty(Required = Required.Always)]
	[JsonConverter(typeof(StringEnumConverter))]
	public SrGameSourceEnum source;

	[JsonProperty(Required = Required.Always)]
	[JsonConverter(typeof(StringEnumConverter))]
	public SrNetworkTimingEnum timing;

	[JsonProperty(Required = Required.Always)]
	public string player1avatar;

	[JsonProperty(Required = Required.Always)]
	public string player2avatar;

	[JsonProperty(Required = Required.Always)]
	public SpecialEffect[] player1cosmetics;

	[JsonProperty(Required = Required.Always)]
	public SpecialEffect[] player2cosmetics;

	[JsonProperty(Required = Required.Always)]
	public SrNetworkFullGameClientData clientdata;

	[JsonProperty(Required = Required.Always)]
	public SrNetworkFullGameMmData mmdata;

	/// <summary>
	/// Optional; the field stays false when the property is absent.
	/// </summary>
	[JsonProperty]
	public bool isleaguegame;

	/// <summary>
	/// The timer fields have no attribute, so they are optional, and -1 remains when the server
	/// omits them.
	/// </summary>
	public int player1secondsleft = -1;
	public int player2secondsleft = -1;
}

public class SrNetworkListMovesFullReturn
{
	[JsonProperty(Required = Required.Always)]
	public SrNetworkFullGame game;

	[JsonProperty(Required = Required.Always)]
	public string rowversion;

	[JsonProperty(Required = Required.Always)]
	public string websocketgameurl;
	
	/// <summary>
	/// scenariourl may be absent or null, so it can arrive null in GameItem.ScenarioUrl.
	/// </summary>
	[JsonProperty(Required = Required.Default)]
	public string scenariourl;

	[JsonProperty(Required = Required.Always)]
	public SrNetworkMoveInfo[] moves;
}
