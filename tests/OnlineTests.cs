using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using GameServerStandIn;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// The online jobs through the client's screens and classes, against the server stand-in started
/// on a free loopback port. One process plays both players by switching the session.
/// </summary>
public class OnlineTests : EngineTest, IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own server, accounts and
    /// games.
    /// </summary>
    private readonly GameServer server = GameServer.Start(0);
    /// <summary>
    /// One client shared by all tests; the token is added to each request rather than to the
    /// client.
    /// </summary>
    private static readonly HttpClient http = new HttpClient();

    public OnlineTests()
    {
        // The client sends its requests to this test's server; Dispose sets the URL back to null.
        OnlineInfoManager.ServerUrl = server.Url;
    }

    /// <summary>
    /// The class lists IDisposable again, so the interface maps to this method, which hides the
    /// base one. The server URL is cleared and the server stopped before the base resets the engine
    /// and deletes the data folder.
    /// </summary>
    public new void Dispose()
    {
        OnlineInfoManager.ServerUrl = null;
        server.Stop();
        base.Dispose();
    }

    // ---- helpers ----

    private string Post(string path, string form, string token = null)
    {
        // The form is sent as given, with no encoding added. The reply body is read synchronously,
        // so each call blocks until the server has answered.
        var req = new HttpRequestMessage(HttpMethod.Post, server.Url + path) { Content = new StringContent(form, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded") };
        if (token != null) req.Headers.Add("Auth", token);
        return http.Send(req).Content.ReadAsStringAsync().Result;
    }

    /// <summary>An account made on another device: registered, terms accepted; its token.</summary>
    private string Account(string name)
    {
        server.AddAccount(name, "pw");
        // Logs in over HTTP to get the token, then accepts the terms with it, so the account is
        // past the step a first sign-in would show.
        string token = (string)Newtonsoft.Json.Linq.JObject.Parse(Post("/login", "name=" + name + "&password=pw"))["token"];
        Post("/acceptterms", "news=0", token);
        return token;
    }

    private void SignedInAs(string name, string token)
    {
        Scenes.Globals();
        // The one token fills both token slots; later posts read it back as SecondaryToken.
        OnlineInfoManager.Instance.SetSession(name, token, token);
    }

    private static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;
    }

    private static string Row0()
    {
        GameObject row = GameObject.Find("Row0");
        // Null when the lobby has no rows, which the waits for an emptied lobby rely on.
        return row != null ? row.GetComponent<LobbyButtonUI>().subtitleLabel.text : null;
    }

    private static bool Shows(string text)
    {
        // Look returns a text listing of the scene, and this is a plain substring search in it.
        return Program.Look().Contains(text);
    }

    private void Lobby()
    {
        Open("OnlineMainScriptUI");
        Assert.True(RunUntil(() =>
        {
            TextMeshProUGUI wait = GameObject.Find("waitLabel").GetComponent<TextMeshProUGUI>();
            // The first refresh is done once the wait label has text and is either hidden or no
            // longer says "Refreshing...".
            return wait.text.Length > 0 && (!wait.enabled || wait.text != "Refreshing...");
        }));
    }

    // A websocket connects on a background thread: the frames wait for it in real time.
    private static bool Connects(Func<bool> connected)
    {
        // Each 0.5 s step also sleeps 20 ms of real time so the background thread can connect. 300
        // simulated seconds allow up to 600 steps, about 12 real seconds of sleep.
        return RunUntil(() => { System.Threading.Thread.Sleep(20); return connected(); }, 300);
    }

    private bool BoardReady()
    {
        // Ready when the board scene is up and idle, and the local player, on their turn, is out
        // of NullInput. On the opponent's turn NullInput is accepted, as no local input is due.
        return EngineLoop.ActiveScene == "gameboard2" && Board != null && Board.game != null && !Board.IsAnimating
            && (Board.cardSystem.InputManager.PeekName() != "NullInput" || Board.game.CurrentPlayer != Board.LocalPlayer);
    }

    /// <summary>Alice challenges bob, bob accepts: the game's id.</summary>
    private int StartedGame(string alice, string bob)
    {
        // The challenger's side: the challenge form returns to a menu or the lobby, then the first
        // row reports the challenge sent.
        SignedInAs("alice", alice);
        Lobby();
        Program.Command("click Challenge");
        Program.Command("type playerField bob");
        Program.Command("click ChallengeAsync");
        Assert.True(RunUntil(() => EngineLoop.ActiveScene == "OnlineMainMenuUI" || EngineLoop.ActiveScene == "OnlineMainScriptUI"));
        Assert.True(RunUntil(() => Row0() == "Challenge sent"));

        // The opponent accepts, and the row then shows the challenger to move. The method ends
        // signed in as the opponent in the lobby, which the concession tests rely on when they
        // click Row0 right away.
        SignedInAs("bob", bob);
        Lobby();
        Assert.Equal("You have been challenged", Row0());
        Program.Command("click Row0");
        Program.Command("click Accept");
        Assert.True(RunUntil(() => Row0() == "alice's Turn"));
        // The opponent's activity list holds the one game just started, so its first entry gives
        // the id.
        return JObject.Parse(Get("/listactivity", bob))["games"][0]["gameid"].Value<int>();
    }

    private string Get(string path, string token)
    {
        var req = new HttpRequestMessage(HttpMethod.Get, server.Url + path);
        req.Headers.Add("Auth", token);
        return http.Send(req).Content.ReadAsStringAsync().Result;
    }

    private void EndTurn()
    {
        Program.Command("click EndTurn");
        // OK is clicked only when the end-turn confirmation was drawn.
        if (GUI.Drawn.Contains("button OK")) Program.Command("click OK");
    }

    // ---- jobs ----

    [Fact]
    public void SignInAcceptTermsAndSeeTheLobby()
    {
        server.AddAccount("carol", "pw");
        Open("OnlineMainScriptUI");
        // With no session, the lobby asks to sign in first.
        Assert.True(RunUntil(() => Text("waitLabel") == "EX Please sign in first."));
        Program.Command("click SignIn");
        Program.Command("type textfield1 carol");
        Program.Command("type textfield2 pw");
        Program.Command("click Sign In");
        // An account made only by AddAccount has not accepted the terms, so signing in leads to
        // the terms screen.
        Assert.True(RunUntil(() => EngineLoop.ActiveScene == "TermsOfServiceScreen"));
        Assert.Equal("carol", OnlineInfoManager.Instance.PlayerName);
        Program.Command("click Agree");
        Program.Command("click Submit");
        Assert.True(RunUntil(() => EngineLoop.ActiveScene == "OnlineMainMenuUI" && Text("profileBtn").Contains("carol")));
    }

    [Fact]
    public void WithNoServerTheLobbySaysSo()
    {
        // Nothing listens on loopback port 1, so the lobby's request fails and the label reports
        // the servers down.
        OnlineInfoManager.ServerUrl = "http://127.0.0.1:1";
        Open("OnlineMainScriptUI");
        Assert.True(RunUntil(() => Text("waitLabel").StartsWith("Servers are currently down.")));
    }

    [Fact]
    public void AWrongPasswordShowsTheServersMessage()
    {
        server.AddAccount("carol", "pw");
        Open("OnlineLoginScreen");
        // One simulated second lets the login screen start before the commands type into its
        // fields.
        EngineLoop.Run(1);
        Program.Command("type textfield1 carol");
        Program.Command("type textfield2 nope");
        Program.Command("click Sign In");
        Assert.True(RunUntil(() => Shows("Error: Wrong name or password.")));
        Assert.False(OnlineInfoManager.Instance.IsLoggedIn);
    }

    [Fact]
    public void RegisteringNeedsAPurchaseTheServerCanVerify()
    {
        Open("OnlineRegisterScreen");
        EngineLoop.Run(1);
        // Continue before ticking the license box leaves the account form hidden; after ticking
        // it, the form appears.
        Program.Command("click Continue");
        Assert.Null(GameObject.Find("AccountForm"));
        Program.Command("click I accept the terms of the License Agreement");
        Program.Command("click Continue");
        Assert.NotNull(GameObject.Find("AccountForm"));
        Program.Command("type textfield3 pw");
        Program.Command("type textfield4 dave");
        Program.Command("click Register");
        // Waits until the network call is over, with Www back to null. Without a purchase the
        // server can verify, there is no session and no main-package purchase.
        Assert.True(RunUntil(() => PerformNetworkScript.Www == null));
        Assert.False(OnlineInfoManager.Instance.IsLoggedIn);
        Assert.False(Registration.Instance.IsPurchase(PackageNames.MainPackage));
    }

    [Fact]
    public void ChallengingSomeoneUnknownShowsTheError()
    {
        SignedInAs("alice", Account("alice"));
        Lobby();
        Program.Command("click Challenge");
        Program.Command("type playerField zed");
        Program.Command("click ChallengeAsync");
        Assert.True(RunUntil(() => Shows("Error: There is no player named zed.")));
    }

    [Fact]
    public void ChallengeAcceptAndPlayTurnsEachSeeingTheOthersMoves()
    {
        string alice = Account("alice"), bob = Account("bob");
        int game = StartedGame(alice, bob);

        SignedInAs("alice", alice);
        Lobby();
        // The challenger moves first, so their lobby shows My Turn.
        Assert.Equal("My Turn", Row0());
        Program.Command("click Row0");
        Assert.True(RunUntil(BoardReady));
        Assert.Equal("alice", Board.game.CurrentPlayer.name);
        Program.Command("click PlayAll");
        Assert.True(RunUntil(BoardReady));
        // Names of the cards PlayAll moved into play, showing the turn did something.
        string played = string.Join(",", Board.game.CurrentPlayer.played.Select(c => c.gameObject.name));
        Assert.NotEmpty(played);
        EndTurn();
        // AllSent waits until the moves have reached the server, so the other account loads the
        // full turn.
        Assert.True(RunUntil(() => Board.game.CurrentPlayer.name == "bob" && NetworkBattleBoard.Instance.networkManager.AllSent));
        // The challenger's view of the game, compared below with the board the opponent loads from
        // the server.
        string alicesView = GameStateDebug.Serialize(Board.game);
        Program.Command("click NextGame");
        Assert.True(RunUntil(() => EngineLoop.ActiveScene == "OnlineMainScriptUI" && Row0() == "bob's Turn"));

        // bob opens the game and sees alice's turn; then alice's next move arrives live on his board
        SignedInAs("bob", bob);
        Lobby();
        Assert.Equal("My Turn", Row0());
        Program.Command("click Row0");
        // Turn 2 is the opponent's first turn, loaded from the server.
        Assert.True(RunUntil(() => BoardReady() && Board.game.Tracker.Turn == 2));
        Assert.Equal("bob", Board.game.CurrentPlayer.name);
        Assert.Equal(alicesView, GameStateDebug.Serialize(Board.game));
        GameMenuUI menu = BattleboardUIController.Instance.panels.gameMenu;
        menu.ShowMenu();
        // The menu's label fills in with the opponent's name and level after opening, so it is
        // waited for.
        Assert.True(RunUntil(() => menu.OnlineLabel.text.StartsWith("alice  Level 1")));
        menu.CloseMenu();
        EndTurn();
        Assert.True(RunUntil(() => Board.game.CurrentPlayer.name == "alice" && NetworkBattleBoard.Instance.networkManager.AllSent));
        // The live receiver must be connected before the move is posted, so the move can arrive on
        // this board without reloading.
        Assert.True(Connects(() => NetworkBattleBoard.Instance.receiver.IsConnected));
        int next = NetworkBattleBoard.Instance.networkManager.lastMoveOrder + 1;
        // Posts the challenger's end of turn as the other device would: numbered one past the last
        // move the board saw, with that move's row version. After move 2, this sends moveorder 3
        // with rowversion r2.
        Assert.Contains("\"ok\"", Post("/move", "gameid=" + game + "&moveorder=" + next + "&rowversion=r" + (next - 1) + "&movedata={\"move\":\"EndTurnMove\"}&log={}", alice));
        // Turns 1 and 3 belong to the challenger and turns 2 and 4 to the opponent, so reaching
        // turn 4 shows the pushed move was applied.
        Assert.True(RunUntil(() => Board.game.CurrentPlayer.name == "bob" && Board.game.Tracker.Turn == 4));
    }

    [Fact]
    public void FavoritesAreAddedAndRemoved()
    {
        Account("bob");
        SignedInAs("alice", Account("alice"));
        Open("OnlineStartChallengeScreenUI");
        EngineLoop.Run(1);
        Program.Command("type playerField zed");
        Program.Command("click addFriendBtn");
        Program.Command("click Yes");
        // An unknown name shows the error under the add button. A known one adds a row whose Name
        // label shows it, and Remove0 with its confirmation takes that row away.
        Assert.True(RunUntil(() => Text("addFriendError") == "Error: There is no player named zed."));
        Program.Command("type playerField bob");
        Program.Command("click addFriendBtn");
        Program.Command("click Yes");
        Assert.True(RunUntil(() => Text("Name") == "bob"));
        Program.Command("click Remove0");
        Program.Command("click Yes");
        Assert.True(RunUntil(() => GameObject.Find("Name") == null));
    }

    [Fact]
    public void AChallengeIsCancelledFromTheLobby()
    {
        Account("bob");
        SignedInAs("alice", Account("alice"));
        // The challenge is made over HTTP with the session's token, so the lobby finds it on its
        // first refresh.
        Post("/startchallenge", "opponent=bob&timing=async", OnlineInfoManager.Instance.SecondaryToken);
        Lobby();
        Assert.Equal("Challenge sent", Row0());
        Program.Command("click Row0");
        Program.Command("click CancelButton");
        // Back in the lobby with the wait label hidden and no rows left, within 10 simulated
        // seconds.
        Assert.True(RunUntil(() => EngineLoop.ActiveScene == "OnlineMainScriptUI"
            && !GameObject.Find("waitLabel").GetComponent<TextMeshProUGUI>().enabled && GameObject.Find("Row0") == null, 10));
        // The server agrees: the challenge list in the activity reply is empty.
        Assert.Contains("\"challenges\":[]", Get("/listactivity", OnlineInfoManager.Instance.SecondaryToken));
    }

    [Fact]
    public void ConcedeEndsTheGameAndTheLobbyAndProfileShowIt()
    {
        string alice = Account("alice"), bob = Account("bob");
        StartedGame(alice, bob);
        // StartedGame left the opponent in the lobby; they open the game and concede.
        Program.Command("click Row0");
        Assert.True(RunUntil(BoardReady));
        Program.Command("click ConcedeButton");
        Program.Command("click OK");
        Assert.True(RunUntil(() => Board.game.IsEnded));
        Assert.True(RunUntil(() => Board.cardSystem.InputManager.PeekName() == "LossInput"));

        // Each side's lobby then reports the concession from its own point of view, and the
        // winner's profile counts the win.
        Lobby();
        Assert.Equal("You conceded", Row0());
        SignedInAs("alice", alice);
        Lobby();
        Assert.Equal("Your opponent conceded", Row0());
        Open("UserProfileScreenUI");
        Assert.True(RunUntil(() => Text("detailLabel").Contains("1 Total Wins")));
    }

    [Fact]
    public void AConcessionTheServerRefusesShowsItsError()
    {
        string alice = Account("alice"), bob = Account("bob");
        int game = StartedGame(alice, bob);
        Program.Command("click Row0");
        Assert.True(Connects(() => BoardReady() && NetworkBattleBoard.Instance.receiver.IsConnected));
        // bob's device goes off line; meanwhile alice concedes on hers
        NetworkBattleBoard.Instance.receiver.Disconnect();
        // With the receiver cut, this board learns of the challenger's concession only when the
        // server refuses its own.
        Post("/concede", "gameid=" + game, alice);

        Program.Command("click ConcedeButton");
        Program.Command("click OK");
        // The button is enabled again after the refused request, and the text carries the server's
        // error.
        Assert.True(RunUntil(() => Board.onlineConcedeButton.interactable));
        Assert.Contains("The game is over.", Board.onlineConcedeText.text);
    }

    [Fact]
    public void ANetworkScreenShowsAnAnswerThatIsNoJson()
    {
        Scenes.Globals();
        // A WwwCall for /account is built by hand and kept across the scene load. Init hands it to
        // the network screen before that screen opens.
        WwwCall call = new GameObject("accountCall").AddComponent<WwwCall>();
        UnityEngine.Object.DontDestroyOnLoad(call.gameObject);
        call.path = "/account";
        PerformNetworkScript.Init("Account", "Loading...", new WwwRun(call.Generate()), call, (s, json) => "b:", true);
        Open("PerformNetworkScreen");
        PerformNetworkScreen screen = UnityEngine.Object.FindObjectOfType<PerformNetworkScreen>();
        Assert.True(RunUntil(() => screen.textLabel.text.StartsWith("Error")));
        Assert.Equal("Error: Account management is not part of the stand-in.", screen.textLabel.text);
        Assert.True(screen.cancelBtn.enabled);
    }

    [Fact]
    public void CampaignProgressSyncsUpAndDown()
    {
        string token = Account("erin");
        SignedInAs("erin", token);
        // A campaign value saved locally, for the sync to send up.
        DataManager.Instance.SetData("level3", 2);
        DataManager.Instance.SaveData();
        Open("UserProfileScreenUI");
        Program.Command("click SyncCampaign");
        // Look is the failure message, showing the screen if the sync never completes.
        Assert.True(RunUntil(() => PlayerPrefs.GetInt("campaign_synced") == 1), Program.Look());
        // The server now holds synced data for the account.
        Assert.NotEmpty(Get("/sync", token));

        // another device: its own data folder, the same account
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir + "-b");
        // A second device: the engine is reset, the scenes registered again and the progress store
        // cleared, so it reloads from the new data folder. The purchases singleton is not cleared
        // here.
        EngineLoop.Reset();
        Scenes.Register();
        typeof(DataManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        try
        {
            SignedInAs("erin", token);
            // The new folder starts with no synced data.
            Assert.False(PlayerPrefs.HasKey("SyncedData"));
            Open("UserProfileScreenUI");
            Program.Command("click SyncCampaign");
            Assert.True(RunUntil(() => PlayerPrefs.GetInt("campaign_synced") == 1));
            // The pulled data is stored encrypted. Decrypted and serialized again, it holds the
            // campaign key saved on the first device.
            Assert.Contains("level3", MiniJSON.Json.Serialize(MiniJSON.Json.Deserialize(SecurityUtils.Decrypt(PlayerPrefs.GetString("SyncedData")))));
        }
        finally
        {
            // Clears the store loaded from the second folder and deletes that folder; the base
            // Dispose handles the first.
            typeof(DataManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            if (Directory.Exists(DataDir + "-b")) Directory.Delete(DataDir + "-b", true);
        }
    }

    [Fact]
    public void AQueueIsLeftFromTheLobbyTheRadarFlashesAndTwoInTheRaidQueueGetTheScenarioGame()
    {
        string alice = Account("alice"), bob = Account("bob");
        SignedInAs("alice", alice);
        // Joins the ordinary queue over HTTP, so the lobby shows a searching row.
        Post("/joinqueue", "mmdata={\"expansions\":[\"coreset\"]}&timing=async", alice);
        Lobby();
        Assert.Equal("Searching for opponent", Row0());
        Program.Command("click Row0");
        Program.Command("click CancelButton");
        Assert.True(RunUntil(() => EngineLoop.ActiveScene == "OnlineMainScriptUI"
            && !GameObject.Find("waitLabel").GetComponent<TextMeshProUGUI>().enabled && GameObject.Find("Row0") == null, 10));
        // The server's activity list shows no queue left.
        Assert.Contains("\"queues\":[]", Get("/listactivity", alice));

        // bob enters the raid queue on his device: alice's lobby hears it on the raid radar
        Assert.True(Connects(() => ((com.belvaro.rtnetwork.SrWebSocket)typeof(com.belvaro.rtnetwork.RaidRadar).GetField("mSocket", BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(GameObject.Find("RaidRadar").GetComponent<com.belvaro.rtnetwork.RaidRadar>())).IsConnected));
        // The radar's private socket, read through reflection, was awaited connected above. A raid
        // join by the other account must then make the lobby's raid button flash within 5 seconds.
        Post("/joinqueue", "mmdata={\"league\":\"raid\",\"expansions\":[\"coreset\"]}&timing=async", bob);
        Assert.True(RunUntil(() => GameObject.Find("flashRaidBtn").GetComponent<FlashingUIElementScript>().enabled, 5));

        // alice joins it too, from the lobby's leagues: the two are paired and the scenario's game opens
        Program.Command("click Raids");
        // Joining the raid queue from the leagues pairs the two accounts and opens the game.
        Program.Command("click Raid");
        Assert.True(RunUntil(BoardReady));
        Assert.True(Board.game.IsScenario && Board.game.IsRaidGame);
        // The account already waiting in the queue is listed first, and each player starts with 30
        // authority and a single Blob Wheel.
        Assert.Equal(new[] { "bob", "alice" }, Board.game.players.Select(p => p.name));
        Assert.All(Board.game.players, p => Assert.Equal(30, p.authority));
        Assert.All(Board.game.players, p => Assert.Equal("Blob Wheel", p.mPermanents.Single().def.name));
        Assert.StartsWith("Raid: both players start with 30 authority", Board.game.LevelStr);
    }

    [Fact]
    public void AfterARaidEndsJoiningAgainOpensANewRaid()
    {
        string alice = Account("alice"), bob = Account("bob");
        SignedInAs("alice", alice);
        // The other account waits in the raid queue first, so joining from the leagues screen
        // pairs at once.
        Post("/joinqueue", "mmdata={\"league\":\"raid\",\"expansions\":[\"coreset\"]}&timing=async", bob);
        Open("LeaguesScreen");
        Program.Command("click Raid");
        Assert.True(RunUntil(BoardReady));
        // The first raid's id, used to tell the next raid apart.
        int first = NetworkBattleBoard.Instance.GetGameId();

        // while the raid is on, the lobby opens it through the wait screen at once (not at its next poll, 3 s on)
        Open("OnlineMainScriptUI");
        Assert.True(RunUntil(() => BoardReady() && NetworkBattleBoard.Instance.GetGameId() == first, 4));
        Program.Command("click ConcedeButton");
        Program.Command("click OK");
        Assert.True(RunUntil(() => Board.game.IsEnded));
        // Sends BackToMainMenu to the board object; after a raid this leads back to the leagues
        // screen.
        Program.Command("send Board BackToMainMenu");
        Assert.True(RunUntil(() => EngineLoop.ActiveScene == "LeaguesScreen"));

        // This time the local account joins before the other one does. Once the other joins, a
        // different game opens, and it is not ended.
        Program.Command("click Raid");
        Post("/joinqueue", "mmdata={\"league\":\"raid\",\"expansions\":[\"coreset\"]}&timing=async", bob);
        Assert.True(RunUntil(() => BoardReady() && NetworkBattleBoard.Instance.GetGameId() != first));
        Assert.False(Board.game.IsEnded);
    }

    [Fact]
    public void ARandomOpponentFromTheStartGameMenuPairsTwoPlayers()
    {
        string alice = Account("alice"), bob = Account("bob");
        SignedInAs("alice", alice);
        Lobby();
        Program.Command("click StartGame");
        Program.Command("click RandomAsync");
        // The first account waits in the queue, shown as a searching row.
        Assert.True(RunUntil(() => EngineLoop.ActiveScene == "OnlineMainScriptUI" && Row0() == "Searching for opponent"));

        SignedInAs("bob", bob);
        Lobby();
        Program.Command("click StartGame");
        Program.Command("click RandomAsync");
        // The second account's random join pairs them, and its lobby shows the first account to
        // move.
        Assert.True(RunUntil(() => EngineLoop.ActiveScene == "OnlineMainScriptUI" && Row0() == "alice's Turn"));
    }

    [Fact]
    public void APasswordIsChangedOnlyWithTheCurrentOneAndTheNewOneSignsIn()
    {
        SignedInAs("carol", Account("carol"));
        Lobby();
        Program.Command("click ChangePassword");
        // A wrong current password, and then an empty new one, each show the server's error.
        // Cancel closes the error and both fields are typed again; the third try succeeds and
        // returns to the lobby.
        Program.Command("type currentPasswordField nope");
        Program.Command("type newPasswordField pw2");
        Program.Command("click Change");
        Assert.True(RunUntil(() => Shows("Error: The current password is wrong.")));
        Program.Command("click Cancel");
        Program.Command("type currentPasswordField pw");
        Program.Command("type newPasswordField ");
        Program.Command("click Change");
        Assert.True(RunUntil(() => Shows("Error: The new password is empty.")));
        Program.Command("click Cancel");
        Program.Command("type currentPasswordField pw");
        Program.Command("type newPasswordField pw2");
        Program.Command("click Change");
        Assert.True(RunUntil(() => EngineLoop.ActiveScene == "OnlineMainScriptUI"));

        // Signing out and in again with the new password shows the server kept it.
        OnlineInfoManager.Instance.Logout();
        Open("OnlineLoginScreen");
        EngineLoop.Run(1);
        Program.Command("type textfield1 carol");
        Program.Command("type textfield2 pw2");
        Program.Command("click Sign In");
        Assert.True(RunUntil(() => OnlineInfoManager.Instance.IsLoggedIn));
    }

    [Fact]
    public void TheLeaderboardListsThePlayersByTheirWins()
    {
        string alice = Account("alice"), bob = Account("bob");
        // Challenge, acceptance and concession all go over HTTP. The first entries of the activity
        // lists are the only challenge and game, so the challenger ends with one win.
        Post("/startchallenge", "opponent=bob&timing=async", alice);
        Post("/acceptchallenge", "challengeid=" + JObject.Parse(Get("/listactivity", bob))["challenges"][0]["challengeid"], bob);
        Post("/concede", "gameid=" + JObject.Parse(Get("/listactivity", bob))["games"][0]["gameid"], bob);
        SignedInAs("bob", bob);
        Lobby();
        Program.Command("click Leaderboard");
        // Rows are ranked by wins, with the winner first.
        Assert.True(RunUntil(() => Shows("1. alice  1 wins")));
        Assert.True(Shows("2. bob  0 wins"));
    }

    [Fact]
    public void ALivePlayerOutOfTimeLosesAndBothBoardsShowTheEnd()
    {
        // Each player gets 5 seconds on the server's clock in this test.
        server.ClockSeconds = 5;
        string alice = Account("alice"), bob = Account("bob");
        // A real-time challenge, so the clock runs.
        Post("/startchallenge", "opponent=bob&timing=rt", alice);
        SignedInAs("bob", bob);
        Lobby();
        Program.Command("click Row0");
        Program.Command("click Accept");
        Assert.True(RunUntil(() => Row0() == "alice's Turn"));
        Program.Command("click Row0");
        Assert.True(Connects(() => BoardReady() && NetworkBattleBoard.Instance.receiver.IsConnected));
        int game = NetworkBattleBoard.Instance.GetGameId();

        // alice, to move, runs out of time: bob's board hears of it and shows his win
        System.Threading.Thread.Sleep(5000);
        // The 5 real seconds slept above use up the challenger's clock on the server. The live
        // board then learns of the loss and shows the win.
        Assert.True(RunUntil(() => Board.game.IsEnded && Board.cardSystem.InputManager.PeekName() == "WinInput"));
        // A late move from the player who timed out is refused.
        Assert.Contains("The game is over.", Post("/move", "gameid=" + game + "&moveorder=1&rowversion=r0&movedata={\"move\":\"EndTurnMove\"}&log={}", alice));

        SignedInAs("alice", alice);
        Lobby();
        Assert.Equal("You timed out", Row0());
        Program.Command("click Row0");
        // Replay reopens the finished game, which shows the loss.
        Program.Command("click Replay");
        Assert.True(RunUntil(() => BoardReady() && Board.cardSystem.InputManager.PeekName() == "LossInput"));
    }

    [Fact]
    public void ARejectedChallengeIsClearedByEitherSide()
    {
        string alice = Account("alice"), bob = Account("bob");
        Post("/startchallenge", "opponent=bob&timing=async", alice);
        SignedInAs("bob", bob);
        Lobby();
        Program.Command("click Row0");
        // Declining leaves a Challenge Rejected row on the decliner's side too; declining that row
        // again clears it.
        Program.Command("click Decline");
        Assert.True(RunUntil(() => EngineLoop.ActiveScene == "OnlineMainScriptUI" && Row0() == "Challenge Rejected"));
        Program.Command("click Row0");
        Program.Command("click Decline");
        Assert.True(RunUntil(() => EngineLoop.ActiveScene == "OnlineMainScriptUI"
            && !GameObject.Find("waitLabel").GetComponent<TextMeshProUGUI>().enabled && Row0() == null, 10));

        SignedInAs("alice", alice);
        Lobby();
        Assert.Equal("Challenge Rejected", Row0());
        // The challenger clears their own rejected row with Cancel.
        Program.Command("click Row0");
        Program.Command("click CancelButton");
        Assert.True(RunUntil(() => EngineLoop.ActiveScene == "OnlineMainScriptUI"
            && !GameObject.Find("waitLabel").GetComponent<TextMeshProUGUI>().enabled && Row0() == null, 10));
    }

    // ---- the older (IMGUI) twins, the vault, notifications ----

    private static string OldRow0()
    {
        GameObject row = GameObject.Find("Row0");
        // The older lobby's rows carry one text, holding the opponent's name and the status joined
        // by " - ".
        return row != null ? row.GetComponent<LobbyButton>().text : null;
    }

    [Fact]
    public void TheOlderLobbyChallengesAcceptsAndOpensAGame()
    {
        string alice = Account("alice"), bob = Account("bob");
        SignedInAs("alice", alice);
        Open("OnlineMainScript");
        // The older lobby is ready once its wait label is hidden.
        Assert.True(RunUntil(() => !GameObject.Find("waitLabel").GetComponent<GuiLabel>().enabled));
        Program.Command("click Challenge");
        Program.Command("type textfield1 bob");
        Program.Command("click Challenge!");
        Assert.True(RunUntil(() => EngineLoop.ActiveScene == "OnlineMainScript" && OldRow0() == "bob - Challenge sent"));

        SignedInAs("bob", bob);
        Open("OnlineMainScript");
        Assert.True(RunUntil(() => OldRow0() == "alice - You have been challenged"));
        Program.Command("click Row0");
        Program.Command("click Accept");
        Assert.True(RunUntil(() => EngineLoop.ActiveScene == "OnlineMainScript" && OldRow0() == "alice - alice's Turn"));

        SignedInAs("alice", alice);
        Open("OnlineMainScript");
        Assert.True(RunUntil(() => OldRow0() == "bob - My Turn"));
        Program.Command("click Row0");
        Assert.True(RunUntil(BoardReady));
        Assert.Equal("alice", Board.game.CurrentPlayer.name);
    }

    [Fact]
    public void TheVaultShowsTheRewardsAndDismissesThemOnTheServer()
    {
        SignedInAs("erin", Account("erin"));
        StringWriter log = new StringWriter();
        TextWriter stdout = System.Console.Out;
        // Console output goes to a synchronized writer, so writes from other threads are
        // serialized into the log. The finally block restores the console.
        System.Console.SetOut(TextWriter.Synchronized(log));
        try
        {
            // Three rewards are queued before the vault scene opens; each dismissal moves on to
            // the next.
            VaultAnimController.Setup("credits|500,trophy|trophytwostar,foilcard|Scout:gold");
            Open("VaultAnimController");
            Assert.True(RunUntil(() => GameObject.Find("credits").GetComponent<VaultAnimItem>().text.text == "You received\n500 credits!"));
            // Dismissing works only once the button is interactable, so that is waited for.
            Assert.True(RunUntil(() => GameObject.Find("dismissButton").GetComponent<UnityEngine.UI.Button>().interactable));
            Program.Command("click dismissButton");
            Assert.True(RunUntil(() => GameObject.Find("trophy").GetComponent<VaultAnimItem>().text.text == "You received\na 2-star trophy!"));

            // A foil card with no material of its own shows its picture on a copy of the default one.
            Program.Command("click dismissButton");
            VaultAnimCard foil = GameObject.Find("foilCard").GetComponent<VaultAnimCard>();
            Assert.True(RunUntil(() => foil.text.text == "New Foil Card!\nScout"));
            // The foil shows a texture while the default material's texture stays null, so the
            // picture went onto a copy rather than the shared default.
            Assert.NotNull(foil.cardRenderer.material.mainTexture);
            Assert.Null(UnityEngine.Object.FindObjectOfType<VaultAnimController>().cosmeticMap.DefaultMaterial.mainTexture);
        }
        finally
        {
            System.Console.SetOut(stdout);
        }
        // The log must not hold the failure line for dismissing the rewards on the server.
        Assert.DoesNotContain("Did not dismiss rewards", log.ToString());
    }

    [Fact]
    public void ANotificationShowsAndItsClickOpensTheLobby()
    {
        SignedInAs("alice", Account("alice"));
        Open("SrNotificationDisplay");
        // The send command hands the message text to the display's Popup, which shows it in the
        // popup label at once.
        Program.Command("send SrNotificationDisplay Popup Servers restart at noon");
        Assert.Equal("Servers restart at noon", Text("popupContents"));
        Program.Command("click Close");
        Program.Command("send SrNotificationDisplay Notify Your turn against bob");
        // A notification is drawn as an IMGUI button captioned with its text, and clicking it
        // opens the lobby.
        Assert.Contains("button Your turn against bob", GUI.Drawn);
        Program.Command("click Your turn against bob");
        Assert.True(RunUntil(() => EngineLoop.ActiveScene == "OnlineMainScriptUI" && Text("waitLabel").Length > 0));
    }
}
