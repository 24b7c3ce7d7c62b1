/// <summary>
/// Before the usual cleanup and draw, gives the current player the cheapest center-row card: it
/// adds that card's cost in trade, then acquires it. On a tie the earliest card in the row is
/// taken.
/// </summary>
public class Level20CampaignSetter : CampaignSetter
{
	public Level20CampaignSetter ()
	{
	}
	
	public override void EndTurn(GameState game){
		GameCard cheapest = null;
		foreach(GameCard gc in game.CenterRowCardList){
			if (cheapest==null || gc.def.tradeCost<cheapest.def.tradeCost)
				cheapest = gc;
		}
		if(cheapest != null) {
			game.ActionTaker.ShowMessage("Smuggling " + cheapest.def.name, null, GameMessageType.Normal);
			game.SetTrade(game.currentPlayer, game.currentPlayer.trade + cheapest.def.tradeCost, null);
			game.AcquireCard(cheapest);
		}
		base.EndTurn(game);
	}
}
