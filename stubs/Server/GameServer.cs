// Stand-in for the game's online server (which can't be had): accounts and tokens, terms
// acceptance, challenges, games with their move lists, favourites, profiles, synced campaign data,
// the raid queue (two players in it get a scenario game), the raid radar and the per-game websocket,
// the live games' clocks (a player out of time loses), passwords, the leaderboard and avatar awards,
// all in memory, answering in the shapes the client parses
// (shared/reference/5-online.md §2, §4). It replays each game's moves with the project's own rules
// to know whose turn it is and who won. Bound to 127.0.0.1; the port is a setting:
//     dotnet run --project stubs/Server -- [--port N]     (else GAME_SERVER_PORT, else 5180)
//         [--clock SECONDS]   each player's time in a live game (900)
// and the client is pointed at it with GAME_SERVER_URL=http://127.0.0.1:N.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    /// <summary>
    /// An in-memory HTTP and websocket server. Every plain request goes through Handle, which
    /// merges query and form arguments, takes the token from the Auth header, then the token
    /// header, then the token argument, and runs Route under the single mLock that the 250 ms clock
    /// timer also takes, so clock checks and requests never interleave. Route settles expired
    /// clocks first, then answers the calls that need no sign-in, then looks up the user by token.
    /// AddMove stores each move, replays it on the game's GameState to learn whose turn it is and
    /// whether the game ended (if that fails, an EndTurnMove just flips the turn), and pushes it to
    /// the other player's open sockets. Nothing is saved: since Register always refuses, accounts
    /// come only from --account or AddAccount.
    /// </summary>
    public class GameServer
    {
        class User
        {
            public int id;
            public string name, password, email, token;
            public bool acceptedterms;
            public string avatar = "Scout";
            public int wins, losses;
            public List<string> friends = new List<string>();
            public string sync = string.Empty;
            public List<string> avatars = new List<string>();
        }

        class Challenge
        {
            public int id;
            public string challenger, opponent, mmdata, timing, status = "pending";
            public List<string> cleared = new List<string>(); // who has cleared it from their list once rejected
        }

        class Queue
        {
            public int id;
            public string player, mmdata, timing;
        }

        class Game
        {
            public int id, seed, current = 1, winner;
            public string p1, p2, source, timing, mmdata, endreason = "progress";
            public DateTime lastturntime = DateTime.Now;
            public int[] secondsleft;
            public List<JObject> moves = new List<JObject>();
            public GameState rules;
            public List<Tuple<string, WebSocket>> sockets = new List<Tuple<string, WebSocket>>();
            public string RowVersion { get { return "r" + moves.Count; } }
            public bool Running { get { return endreason == "progress"; } }
            public int Idx(string name) { return name == p1 ? 1 : name == p2 ? 2 : 0; }
            public string Other(string name) { return name == p1 ? p2 : p1; }
        }

        /// <summary>Each player's time in a live game, in seconds.</summary>
        public int ClockSeconds = 900;

        /// <summary>The raid scenario (GET /scenarios/raid.xml): its player element is both players.</summary>
        public const string RaidScenario = @"<scenario>
  <player authority=""30""><bases><card name=""Blob Wheel""/></bases></player>
  <ingametext><p>Raid: both players start with 30 authority and a Blob Wheel.</p></ingametext>
</scenario>";

        readonly object mLock = new object();
        readonly Dictionary<string, User> mUsers = new Dictionary<string, User>(StringComparer.OrdinalIgnoreCase);
        readonly List<Challenge> mChallenges = new List<Challenge>();
        readonly Dictionary<int, Game> mGames = new Dictionary<int, Game>();
        readonly List<Queue> mQueues = new List<Queue>();
        readonly List<Tuple<string, WebSocket>> mRadars = new List<Tuple<string, WebSocket>>();
        readonly Random mRandom = new Random(20261218); // the same games each run
        int mNextId = 1;
        WebApplication mApp;
        Timer mClockTimer;

        public int Port { get; private set; }
        public string Url { get { return "http://127.0.0.1:" + Port; } }

        public static int Main(string[] args)
        {
            int port = 5180;
            string env = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            if (!string.IsNullOrEmpty(env)) port = int.Parse(env);
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
            GameServer server = Start(port);
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--clock") server.ClockSeconds = int.Parse(args[i + 1]);
            // Accounts are made by the server's operator: --account NAME:PASSWORD (repeatable).
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--account") server.AddAccount(args[i + 1].Split(':')[0], args[i + 1].Split(':', 2)[1]);
            System.Console.WriteLine("game server stand-in listening on " + server.Url);
            server.mApp.WaitForShutdown();
            return 0;
        }

        /// <summary>Starts a server on 127.0.0.1:port (0: a free port) and returns once it listens.</summary>
        public static GameServer Start(int port)
        {
            var server = new GameServer();
            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
            server.mApp = builder.Build();
            server.mApp.UseWebSockets();
            server.mApp.Run(server.Handle);
            server.mApp.StartAsync().Wait();
            var addr = server.mApp.Urls.First();
            server.Port = new Uri(addr).Port;
            server.mClockTimer = new Timer(_ =>
            {
                try
                {
                    lock (server.mLock) server.CheckClocks();
                }
                catch (Exception e)
                {
                    System.Console.WriteLine("clocks: " + e.Message);
                }
            }, null, 250, 250);
            return server;
        }

        public void Stop()
        {
            mClockTimer.Dispose();
            lock (mLock)
                foreach (Game g in mGames.Values)
                    foreach (var s in g.sockets) s.Item2.Abort();
            lock (mLock)
                foreach (var s in mRadars) s.Item2.Abort();
            mApp.StopAsync().Wait();
        }

        // ---- plumbing ----

        class Answer
        {
            public int status = 200;
            public string text;
        }

        static Answer Json(object o) { return new Answer { text = JsonConvert.SerializeObject(o) }; }
        static Answer Ok() { return Json(new { result = "ok" }); }
        static Answer Err(string message) { return Json(new { result = "err", message = message }); }
        static Answer Text(string text, int status = 200) { return new Answer { text = text, status = status }; }

        async Task Handle(HttpContext ctx)
        {
            string path = ctx.Request.Path.Value.TrimEnd('/');
            Dictionary<string, string> args = ctx.Request.Query.ToDictionary(q => q.Key, q => q.Value.ToString(), StringComparer.OrdinalIgnoreCase);
            if (ctx.Request.HasFormContentType)
            {
                IFormCollection form = await ctx.Request.ReadFormAsync();
                foreach (var f in form) args[f.Key] = f.Value.ToString();
            }
            string token = ctx.Request.Headers["Auth"].ToString();
            if (string.IsNullOrEmpty(token)) token = ctx.Request.Headers["token"].ToString();
            if (string.IsNullOrEmpty(token) && args.ContainsKey("token")) token = args["token"];

            if (path == "/ws/game")
            {
                await GameSocket(ctx, args, token);
                return;
            }
            if (path == "/ws/raids")
            {
                await RadarSocket(ctx, token);
                return;
            }
            Answer a;
            try
            {
                lock (mLock) a = Route(ctx.Request.Method, path, args, token);
            }
            catch (Exception e)
            {
                a = Err("Server error: " + e.Message);
            }
            System.Console.WriteLine(ctx.Request.Method + " " + path + " -> " + a.status + " " + (a.text.Length > 160 ? a.text.Substring(0, 160) + "..." : a.text));
            ctx.Response.StatusCode = a.status;
            ctx.Response.ContentType = a.text.StartsWith("{") ? "application/json" : "text/plain";
            await ctx.Response.WriteAsync(a.text);
        }

        static string Arg(Dictionary<string, string> args, string key)
        {
            string v;
            return args.TryGetValue(key, out v) ? v : null;
        }

        static int IntArg(Dictionary<string, string> args, string key)
        {
            int i;
            return int.TryParse(Arg(args, key), out i) ? i : -1;
        }

        User ByToken(string token)
        {
            return string.IsNullOrEmpty(token) ? null : mUsers.Values.FirstOrDefault(u => u.token == token);
        }

        User NewUser(string name, string password, string email)
        {
            var u = new User { id = mNextId++, name = name, password = password, email = email, token = Guid.NewGuid().ToString("N") };
            mUsers[name] = u;
            return u;
        }

        Answer Route(string method, string path, Dictionary<string, string> args, string token)
        {
            CheckClocks();
            switch (path)
            {
                case "/register":
                case "/registerpurchase": return Register(args);
                case "/login": return Login(args);
                case "/account": return Text("Account management is not part of the stand-in.");
                case "/scenarios/raid.xml": return Text(RaidScenario);
            }
            User me = ByToken(token);
            if (me == null)
            {
                // The lobby and the older WWW requests show a plain "EX ..." answer as it is.
                return Text("EX Please sign in first.", 401);
            }
            switch (path)
            {
                case "/acceptterms": me.acceptedterms = true; return Ok();
                case "/listactivity": return ListActivity(me);
                case "/startchallenge": return StartChallenge(me, args);
                case "/cancelchallenge": return AnswerChallenge(me, args, false, "cancelled");
                case "/declinechallenge": return AnswerChallenge(me, args, false, "rejected");
                case "/acceptchallenge": return AnswerChallenge(me, args, true, "accepted");
                case "/joinqueue": return JoinQueue(me, args);
                case "/leavequeue": mQueues.RemoveAll(q => q.id == IntArg(args, "queueid") && q.player == me.name); return Ok();
                case "/gamemoves": return GameMoves(me, args);
                case "/move": return Move(me, args);
                case "/concede": return Concede(me, args);
                case "/opponentdetails": return OpponentDetails(me, args);
                case "/friends": return Friends(me);
                case "/addfriend": return AddFriend(me, args);
                case "/removefriend": me.friends.RemoveAll(f => mUsers.ContainsKey(f) && mUsers[f].id == IntArg(args, "friendid")); return Ok();
                case "/profile": return Profile(me, args);
                case "/purchases": return Ok();
                case "/awardavatars": return AwardAvatars(me, args);
                case "/leaderboard": return Leaderboard();
                case "/changepassword":
                    if (Arg(args, "password") != me.password) return Err("The current password is wrong.");
                    if (string.IsNullOrEmpty(Arg(args, "newpassword"))) return Err("The new password is empty.");
                    me.password = Arg(args, "newpassword");
                    return Ok();
                case "/dismissrewards": return Ok();
                case "/sync":
                    if (method == "POST") { me.sync = Arg(args, "data") ?? string.Empty; return Text("OK"); }
                    return Text(me.sync);
            }
            return Text("EX No such call: " + path, 404);
        }

        // ---- accounts ----

        /// <summary>
        /// Registering (and buying more with an account) comes with a store's purchase receipt,
        /// which only the store could verify; the stand-in has no store, so it always refuses.
        /// </summary>
        Answer Register(Dictionary<string, string> args)
        {
            return Text("EX The purchase could not be verified.");
        }

        /// <summary>An account made by the server's operator (not through the game).</summary>
        public void AddAccount(string name, string password)
        {
            lock (mLock)
            {
                NewUser(name, password, null);
            }
        }

        Answer Login(Dictionary<string, string> args)
        {
            User u;
            if (!mUsers.TryGetValue((Arg(args, "name") ?? string.Empty).Trim(), out u) || u.password != Arg(args, "password"))
                return Err("Wrong name or password.");
            return Json(new { result = "ok", token = u.token, secondarytoken = u.token, playername = u.name });
        }

        int Level(User u) { return 1 + u.wins / 3; }

        object UserProfile(User u)
        {
            return new { wins = u.wins, losses = u.losses, level = Level(u), winsinlevel = u.wins % 3, winstonextlevel = 3, arenatrophystars = 0, avatar = u.avatar };
        }

        Answer Profile(User me, Dictionary<string, string> args)
        {
            User u;
            if (!mUsers.TryGetValue(Arg(args, "user_name") ?? me.name, out u)) return Err("There is no player named " + Arg(args, "user_name") + ".");
            return Json(new { result = "ok", user_profile = UserProfile(u) });
        }

        Answer Friends(User me)
        {
            var list = me.friends.Where(mUsers.ContainsKey).Select(f => mUsers[f])
                .Select(u => new { name = u.name, friendid = u.id, level = Level(u), gameswon = u.wins, gameslost = u.losses, avatar = u.avatar });
            return Json(new { result = "ok", friendlist = list.ToArray() });
        }

        /// <summary>The players by the wins this server has counted from its games.</summary>
        Answer Leaderboard()
        {
            var list = mUsers.Values.OrderByDescending(u => u.wins).ThenBy(u => u.name).Select(u => new { name = u.name, wins = u.wins, losses = u.losses, level = Level(u) });
            return Json(new { result = "ok", leaderboard = list.ToArray() });
        }

        /// <summary>
        /// Avatars earned in the campaign: the opponents' avatars of each level that the player's
        /// campaign data (as the sync sends it) marks complete, kept on the account.
        /// </summary>
        Answer AwardAvatars(User me, Dictionary<string, string> args)
        {
            var data = MiniJSON.Json.Deserialize(SecurityUtils.Decrypt(Arg(args, "data") ?? string.Empty)) as Dictionary<string, object>;
            foreach (var d in data ?? new Dictionary<string, object>())
            {
                var level = d.Key.StartsWith("levelcomplete.") && Convert.ToInt32(d.Value) > 0 ? UnityEngine.Resources.Load<UnityEngine.TextAsset>(d.Key.Substring(14)) : null;
                if (level == null) continue;
                var doc = new System.Xml.XmlDocument();
                doc.LoadXml(level.text);
                foreach (System.Xml.XmlElement p in doc.SelectNodes("level/player").Cast<System.Xml.XmlElement>().Skip(1))
                    if (!me.avatars.Contains(p.GetAttribute("avatar"))) me.avatars.Add(p.GetAttribute("avatar"));
            }
            return Json(new { result = "ok", avatars = me.avatars });
        }

        Answer AddFriend(User me, Dictionary<string, string> args)
        {
            User u;
            // The challenge screen judges this call by its status only.
            if (!mUsers.TryGetValue(Arg(args, "friendname") ?? string.Empty, out u)) return Text("There is no player named " + Arg(args, "friendname") + ".", 404);
            if (!me.friends.Contains(u.name)) me.friends.Add(u.name);
            return Ok();
        }

        // ---- lobby ----

        Answer ListActivity(User me)
        {
            var challenges = mChallenges.Where(c => (c.challenger == me.name || c.opponent == me.name) && c.status != "accepted" && c.status != "cancelled" && !c.cleared.Contains(me.name))
                .Select(c => new { challengeid = c.id, challengername = c.challenger, opponentname = c.opponent, mmdata = c.mmdata, timing = c.timing, status = c.status });
            // an ended raid leaves the list: the raid screens take any league game listed for one to open
            var games = mGames.Values.Where(g => g.Idx(me.name) > 0 && (g.Running || !League(g.mmdata))).OrderByDescending(g => g.lastturntime)
                .Select(g => new
                {
                    gameid = g.id, timing = g.timing, opponentname = g.Other(me.name), mmdata = g.mmdata,
                    clientdata = JsonConvert.SerializeObject(ClientData(g)), endreason = g.endreason,
                    won = !g.Running && g.winner == g.Idx(me.name),
                    actionneeded = g.Running && g.current == g.Idx(me.name)
                });
            var queues = mQueues.Where(q => q.player == me.name).Select(q => new { queueid = q.id, timing = q.timing, mmdata = q.mmdata });
            return Json(new
            {
                result = "ok", acceptedterms = me.acceptedterms, avatar = me.avatar, rankstars = me.wins % 3, ranktotalstars = 3,
                arenatrophystars = 0, level = Level(me), queues = queues.ToArray(), challenges = challenges.ToArray(), games = games.ToArray()
            });
        }

        Answer StartChallenge(User me, Dictionary<string, string> args)
        {
            string opponent = (Arg(args, "opponent") ?? string.Empty).Trim();
            User them;
            if (!mUsers.TryGetValue(opponent, out them)) return Err("There is no player named " + opponent + ".");
            if (them == me) return Err("You cannot challenge yourself.");
            mChallenges.Add(new Challenge
            {
                id = mNextId++, challenger = me.name, opponent = them.name,
                mmdata = Arg(args, "mmdata") ?? "{\"expansions\":[\"coreset\"]}", timing = Arg(args, "timing") == "rt" ? "rt" : "async"
            });
            return Ok();
        }

        Answer AnswerChallenge(User me, Dictionary<string, string> args, bool accept, string status)
        {
            int id = IntArg(args, "challengeid");
            // a rejected challenge is cleared from a list as the lobby asks: the challenger cancels it, the other declines it
            Challenge c = mChallenges.FirstOrDefault(x => x.id == id && (x.status == "pending" || x.status == "rejected" && !accept));
            if (c == null) return Err("There is no such challenge.");
            bool mine = c.challenger == me.name;
            if (status == "cancelled" ? !mine : c.opponent != me.name) return Err("That is not your challenge to answer.");
            if (c.status == "rejected")
            {
                c.cleared.Add(me.name);
                return Ok();
            }
            c.status = status;
            if (accept) NewGame(c.challenger, c.opponent, "challenge", c.timing, c.mmdata);
            return Ok();
        }

        void NewGame(string p1, string p2, string source, string timing, string mmdata)
        {
            var g = new Game
            {
                id = mNextId++, seed = mRandom.Next(1, int.MaxValue), p1 = p1, p2 = p2, source = source,
                timing = timing, mmdata = mmdata, secondsleft = timing == "rt" ? new[] { ClockSeconds, ClockSeconds } : new[] { -1, -1 }
            };
            g.rules = NewRules(g);
            mGames[g.id] = g;
        }

        /// <summary>
        /// Joins the queue that mmdata names (a "league" in it: the raid queue); with someone else
        /// waiting in the same queue, the two get a game at once. Others hear of a raid entry on the radar.
        /// </summary>
        Answer JoinQueue(User me, Dictionary<string, string> args)
        {
            var q = new Queue { id = mNextId++, player = me.name, mmdata = Arg(args, "mmdata") ?? "{\"expansions\":[\"coreset\"]}", timing = Arg(args, "timing") == "rt" ? "rt" : "async" };
            mQueues.RemoveAll(o => o.player == me.name);
            Queue other = mQueues.FirstOrDefault(o => o.mmdata == q.mmdata && o.timing == q.timing);
            if (other != null)
            {
                mQueues.Remove(other);
                NewGame(other.player, me.name, "mm", q.timing, q.mmdata);
            }
            else
            {
                mQueues.Add(q);
                if (League(q.mmdata)) Radar(me.name, JsonConvert.SerializeObject(new { raid = q.id, waiting = mQueues.Count(o => League(o.mmdata)) }));
            }
            return Json(new { result = "ok", queueid = q.id });
        }

        static bool League(string mmdata)
        {
            try
            {
                return JObject.Parse(mmdata)["league"] != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        void Radar(string sender, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            foreach (var s in mRadars.Where(s => s.Item1 != sender && s.Item2.State == WebSocketState.Open).ToList())
                s.Item2.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
        }

        // ---- games ----

        Game PlayersGame(User me, int id, out Answer error)
        {
            Game g;
            error = null;
            if (!mGames.TryGetValue(id, out g) || g.Idx(me.name) == 0)
            {
                error = Err("There is no such game.");
                return null;
            }
            return g;
        }

        static string[] Expansions(Game g)
        {
            try
            {
                var exp = JObject.Parse(g.mmdata)["expansions"] as JArray;
                if (exp != null && exp.Count > 0) return exp.ToObject<string[]>();
            }
            catch (Exception)
            {
            }
            return new[] { "coreset" };
        }

        object ClientData(Game g)
        {
            return g.rules != null
                ? new { p1auth = g.rules.players[0].authority, p2auth = g.rules.players[1].authority }
                : new { p1auth = 50, p2auth = 50 };
        }

        static GameState NewRules(Game g)
        {
            try
            {
                var rules = new GameState();
                if (League(g.mmdata))
                {
                    // as the client does with the scenario (RaidWaitScreenUI.LoadScenario)
                    var doc = new System.Xml.XmlDocument();
                    doc.LoadXml(RaidScenario);
                    rules.rand = new com.belvaro.QualeniaRandom(g.seed);
                    rules.mCampaignSetting = new CampaignSetter();
                    rules.IsScenario = true;
                    GameStateInitializer.SetupRules(rules, doc);
                    for (int i = 0; i < 2; i++) rules.players[i] = rules.parseRaidPlayer((System.Xml.XmlElement)doc.DocumentElement.SelectSingleNode("player"));
                }
                var infos = new[] { new InitGamePlayerInfo(g.p1, "Scout", new com.belvaro.SpecialEffect[0]), new InitGamePlayerInfo(g.p2, "Viper", new com.belvaro.SpecialEffect[0]) };
                GameStateInitializer.StartGame(rules, GameMode.MultiHost, infos, new SelectedExpansions(Expansions(g)), g.seed);
                rules.StartGameEvents();
                rules.RetrieveViewActions();
                return rules;
            }
            catch (Exception e)
            {
                System.Console.WriteLine("rules unavailable for game " + g.id + ": " + e.Message);
                return null;
            }
        }

        Answer GameMoves(User me, Dictionary<string, string> args)
        {
            Answer error;
            Game g = PlayersGame(me, IntArg(args, "GameId"), out error);
            if (g == null) return error;
            var payload = new
            {
                game = new
                {
                    gameid = g.id, lastturntime = g.lastturntime.ToString("s"), rowversion = g.RowVersion, player1name = g.p1, player2name = g.p2,
                    gameseed = g.seed, lastmoveorder = g.moves.Count, currentplayeridx = g.current, winneridx = g.winner, endreason = g.endreason,
                    source = g.source, timing = g.timing, player1avatar = mUsers[g.p1].avatar, player2avatar = mUsers[g.p2].avatar,
                    player1cosmetics = new object[0], player2cosmetics = new object[0], clientdata = ClientData(g),
                    mmdata = new { expansions = Expansions(g) }, isleaguegame = League(g.mmdata),
                    player1secondsleft = Left(g, 1), player2secondsleft = Left(g, 2)
                },
                rowversion = g.RowVersion,
                websocketgameurl = "ws://127.0.0.1:" + Port + "/ws/game?gameid=" + g.id,
                scenariourl = League(g.mmdata) ? Url + "/scenarios/raid.xml" : null,
                moves = g.moves.Select((m, i) => new JObject { ["moveorder"] = i + 1, ["movedata"] = m }).ToArray()
            };
            string text = JsonConvert.SerializeObject(payload);
            return Json(new { result = "ok", message = SrConfig.networkKey.Salt(g.id).Encrypt(text) });
        }

        Answer Move(User me, Dictionary<string, string> args)
        {
            Answer error;
            Game g = PlayersGame(me, IntArg(args, "gameid"), out error);
            if (g == null) return error;
            if (!g.Running) return Err("The game is over.");
            if (IntArg(args, "moveorder") != g.moves.Count + 1) return Err("Move " + Arg(args, "moveorder") + " is out of order (expected " + (g.moves.Count + 1) + ").");
            if (Arg(args, "rowversion") != g.RowVersion) return Err("The game has changed; reload it.");
            if (g.current != g.Idx(me.name)) return Err("It is not your turn.");
            JObject movedata;
            try
            {
                movedata = JObject.Parse(Arg(args, "movedata"));
            }
            catch (Exception)
            {
                return Err("Not a move.");
            }
            AddMove(g, me.name, movedata);
            return Json(new { result = "ok", rowversion = g.RowVersion });
        }

        Answer Concede(User me, Dictionary<string, string> args)
        {
            Answer error;
            Game g = PlayersGame(me, IntArg(args, "gameid"), out error);
            if (g == null) return error;
            if (!g.Running) return Err("The game is over.");
            AddMove(g, me.name, JObject.Parse(new GameMoveJsonSerializer().Serialize(new ConcedeMove(g.Idx(me.name) - 1))));
            if (g.Running) End(g, g.Idx(g.Other(me.name)), "concede");
            return Ok();
        }

        /// <summary>Stores a move, plays it on the game's rules, and sends it to the other player's socket.</summary>
        void AddMove(Game g, string sender, JObject movedata)
        {
            string kind = (string)movedata["move"];
            if (kind == "EndTurnMove") g.secondsleft[g.current - 1] = Left(g, g.current);
            g.moves.Add(movedata);
            g.lastturntime = kind == "EndTurnMove" ? DateTime.Now : g.lastturntime;

            bool played = false;
            if (g.rules != null)
            {
                try
                {
                    new GameMoveJsonSerializer().Deserialize(movedata.ToString(Formatting.None)).Execute(g.rules);
                    var end = g.rules.RetrieveViewActions().OfType<EndGameAction>().FirstOrDefault();
                    g.current = g.rules.CurrentPlayer.PlayerId + 1;
                    if (end != null) End(g, end.Winner.PlayerId + 1, end.Reason == EndGameReason.Concede ? "concede" : "defeat");
                    played = true;
                }
                catch (Exception e)
                {
                    System.Console.WriteLine("rules could not replay move " + g.moves.Count + " of game " + g.id + ": " + e.Message);
                    g.rules = null;
                }
            }
            if (!played && kind == "EndTurnMove") g.current = 3 - g.current;

            var message = new JObject
            {
                ["moveorder"] = g.moves.Count, ["movedata"] = movedata, ["rowversion"] = g.RowVersion,
                ["player1secondsleft"] = Left(g, 1), ["player2secondsleft"] = Left(g, 2)
            };
            byte[] bytes = Encoding.UTF8.GetBytes(message.ToString(Formatting.None));
            foreach (var s in g.sockets.Where(s => s.Item1 != sender && s.Item2.State == WebSocketState.Open).ToList())
            {
                s.Item2.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
            }
        }

        /// <summary>A player's time left (-1: no clock); the player to move has used it since the turn began.</summary>
        int Left(Game g, int idx)
        {
            int s = g.secondsleft[idx - 1];
            return s < 0 || !g.Running || g.current != idx ? s : Math.Max(0, s - (int)(DateTime.Now - g.lastturntime).TotalSeconds);
        }

        /// <summary>
        /// A live game whose player to move is out of time ends on time: the other player wins. Both
        /// boards hear it as that player's concession on the game's websocket; the end reason is "timeout".
        /// </summary>
        void CheckClocks()
        {
            foreach (Game g in mGames.Values.Where(g => g.Running && g.secondsleft[0] >= 0 && Left(g, g.current) == 0).ToList())
            {
                int loser = g.current;
                AddMove(g, null, JObject.Parse(new GameMoveJsonSerializer().Serialize(new ConcedeMove(loser - 1))));
                if (g.Running) End(g, 3 - loser, "timeout");
                g.endreason = "timeout";
            }
        }

        void End(Game g, int winner, string reason)
        {
            g.endreason = reason;
            g.winner = winner;
            mUsers[winner == 1 ? g.p1 : g.p2].wins++;
            mUsers[winner == 1 ? g.p2 : g.p1].losses++;
        }

        Answer OpponentDetails(User me, Dictionary<string, string> args)
        {
            Answer error;
            Game g = PlayersGame(me, IntArg(args, "gameid"), out error);
            if (g == null) return error;
            User them = mUsers[g.Other(me.name)];
            return Json(new { result = "ok", opponentdetails = string.Format("{0}  Level {1}  {2} wins, {3} losses", them.name, Level(them), them.wins, them.losses) });
        }

        /// <summary>The raid radar: each raid queue entry of another player is one message.</summary>
        async Task RadarSocket(HttpContext ctx, string token)
        {
            User me;
            lock (mLock) me = ByToken(token);
            if (!ctx.WebSockets.IsWebSocketRequest || me == null)
            {
                ctx.Response.StatusCode = 400;
                return;
            }
            WebSocket ws = await ctx.WebSockets.AcceptWebSocketAsync();
            var entry = Tuple.Create(me.name, ws);
            lock (mLock) mRadars.Add(entry);
            await ReadUntilClosed(ws);
            lock (mLock) mRadars.Remove(entry);
        }

        async Task GameSocket(HttpContext ctx, Dictionary<string, string> args, string token)
        {
            Game g;
            User me;
            lock (mLock)
            {
                me = ByToken(token);
                mGames.TryGetValue(IntArg(args, "gameid"), out g);
            }
            if (!ctx.WebSockets.IsWebSocketRequest || me == null || g == null || g.Idx(me.name) == 0)
            {
                ctx.Response.StatusCode = 400;
                return;
            }
            WebSocket ws = await ctx.WebSockets.AcceptWebSocketAsync();
            var entry = Tuple.Create(me.name, ws);
            lock (mLock) g.sockets.Add(entry);
            System.Console.WriteLine("websocket of game " + g.id + " open for " + me.name);
            await ReadUntilClosed(ws);
            lock (mLock) g.sockets.Remove(entry);
        }

        /// <summary>The clients send nothing on their sockets: reads until the socket closes.</summary>
        static async Task ReadUntilClosed(WebSocket ws)
        {
            var buffer = new byte[1024];
            try
            {
                while (ws.State == WebSocketState.Open)
                {
                    var r = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (r.MessageType == WebSocketMessageType.Close) break;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
