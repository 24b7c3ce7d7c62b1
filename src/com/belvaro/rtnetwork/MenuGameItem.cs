/*
 * Turns one JSON row of the activity list into a lobby entry. Each factory sets exactly one of
 * IsGame, IsChallenge or IsQueue and reads that kind's keys through the Str, Int and Enum helpers,
 * then calls ReadMmData. A missing or badly typed key leaves the field's default in place instead
 * of throwing. Title and Subtitle are derived only from these fields.
 */
using System;
using Newtonsoft.Json.Linq;

namespace com.belvaro.rtnetwork
{
    /// <summary>
    /// One row of the lobby: a game, a challenge or a queue entry of the activity list.
    /// GameId is the game's id, or the challenge's id for a challenge; QueueId is the queue
    /// entry's id (-1 if none). A league game or queue says so in its mmdata ("league") or with
    /// "isleaguegame".
    /// </summary>
    public class MenuGameItem
    {
        /// <summary>
        /// This comes from "gameid" for a game and from "challengeid" for a challenge. It stays -1
        /// for a queue entry, or when the id is missing or cannot be parsed.
        /// </summary>
        public int GameId = -1;
        public int QueueId = -1;
        public string otherPlayer = string.Empty;
        public string challengerName;

        public bool IsGame;
        public bool IsChallenge;
        public bool IsQueue;

        /// <summary>
        /// Enum falls back to these defaults when a key is missing or holds an unknown name.
        /// </summary>
        public ListActivityTiming Timing = ListActivityTiming.async;
        public ListActivityEndReason EndReason = ListActivityEndReason.none;
        public ListActivityChallengeStatus ChallengeStatus = ListActivityChallengeStatus.pending;

        public bool Won;
        public bool ActionNeeded;
        public bool IsLeagueGame;
        public string MmData;
        public string ClientData;
        public string[] Expansions = new string[0];

        /// <summary>
        /// My own challenge (waiting for the other player), as against one made to me.
        /// </summary>
        public bool IsChallenger;

        public bool IsMyTurn
        {
            // This covers a running game where the server asks for action; an ended game never
            // counts, even if actionneeded is true.
            get { return IsGame && !IsEnded && ActionNeeded; }
        }

        public bool IsEnded
        {
            // Both none and progress mean the game is still running. Challenges and queue entries
            // are never ended.
            get { return IsGame && EndReason != ListActivityEndReason.none && EndReason != ListActivityEndReason.progress; }
        }

        public string Title
        {
            get
            {
                if (IsQueue)
                {
                    return IsLeagueGame ? "Arena" : "Random Opponent";
                }
                return otherPlayer;
            }
        }

        public string Subtitle
        {
            get
            {
                if (IsQueue)
                {
                    return "Searching for opponent";
                }
                if (IsChallenge)
                {
                    // A rejection overrides who sent the challenge, and an accepted challenge
                    // reads the same as a pending one.
                    if (ChallengeStatus == ListActivityChallengeStatus.rejected)
                    {
                        return "Challenge Rejected";
                    }
                    return IsChallenger ? "Challenge sent" : "You have been challenged";
                }
                if (IsEnded)
                {
                    switch (EndReason)
                    {
                        case ListActivityEndReason.defeat:
                            return Won ? "You defeated your opponent" : "You were defeated";
                        case ListActivityEndReason.timeout:
                            return Won ? "Your opponent timed out" : "You timed out";
                        case ListActivityEndReason.concede:
                            return Won ? "Your opponent conceded" : "You conceded";
                    }
                    return "Game ended";
                }
                return IsMyTurn ? "My Turn" : otherPlayer + "'s Turn";
            }
        }

        public static MenuGameItem FromQueue(JToken q)
        {
            var it = new MenuGameItem();
            it.IsQueue = true;
            it.QueueId = Int(q, "queueid", -1);
            it.Timing = Enum<ListActivityTiming>(q, "timing", ListActivityTiming.async);
            it.ReadMmData(q);
            return it;
        }

        public static MenuGameItem FromChallenge(JToken c, string playerName)
        {
            var it = new MenuGameItem();
            it.IsChallenge = true;
            it.GameId = Int(c, "challengeid", -1);
            it.challengerName = Str(c, "challengername");
            string opponent = Str(c, "opponentname");
            // This is plain, case-sensitive string equality. A null playerName matches only a null
            // challengername.
            it.IsChallenger = it.challengerName == playerName;
            // otherPlayer is always the other side's name: the opponent for my own challenge, and
            // the challenger otherwise.
            it.otherPlayer = it.IsChallenger ? opponent : it.challengerName;
            it.ChallengeStatus = Enum<ListActivityChallengeStatus>(c, "status", ListActivityChallengeStatus.pending);
            it.Timing = Enum<ListActivityTiming>(c, "timing", ListActivityTiming.async);
            it.ReadMmData(c);
            return it;
        }

        public static MenuGameItem FromGame(JToken g)
        {
            var it = new MenuGameItem();
            it.IsGame = true;
            it.GameId = Int(g, "gameid", -1);
            it.QueueId = Int(g, "queueid", -1);
            it.otherPlayer = Str(g, "opponentname");
            it.Timing = Enum<ListActivityTiming>(g, "timing", ListActivityTiming.async);
            it.EndReason = Enum<ListActivityEndReason>(g, "endreason", ListActivityEndReason.none);
            // Only a real JSON boolean counts here. A missing key, a null or the string "true"
            // leaves Won and ActionNeeded false.
            it.Won = g["won"] != null && g["won"].Type == JTokenType.Boolean && (bool)g["won"];
            it.ActionNeeded = g["actionneeded"] != null && g["actionneeded"].Type == JTokenType.Boolean && (bool)g["actionneeded"];
            it.ClientData = Str(g, "clientdata");
            it.ReadMmData(g);
            return it;
        }

        void ReadMmData(JToken t)
        {
            MmData = Str(t, "mmdata");
            // isleaguegame is applied first. A non-null "league" in mmdata can then turn
            // IsLeagueGame on, but nothing here turns it off.
            if (t["isleaguegame"] != null && t["isleaguegame"].Type == JTokenType.Boolean)
            {
                IsLeagueGame = (bool)t["isleaguegame"];
            }
            if (string.IsNullOrEmpty(MmData))
            {
                return;
            }
            // A parse failure keeps whatever was already set. For example, mmdata that is not a
            // JSON object leaves Expansions empty.
            try
            {
                JObject mm = JObject.Parse(MmData);
                if (mm["league"] != null && mm["league"].Type != JTokenType.Null)
                {
                    IsLeagueGame = true;
                }
                var exp = mm["expansions"] as JArray;
                if (exp != null)
                {
                    Expansions = exp.ToObject<string[]>();
                }
            }
            catch (Exception)
            {
                // mmdata is the server's; a row still shows without it
            }
        }

        static string Str(JToken t, string key)
        {
            JToken v = t[key];
            if (v == null || v.Type == JTokenType.Null)
            {
                return null;
            }
            // Non-string values come back as compact JSON, e.g. the number 42 as "42".
            return v.Type == JTokenType.String ? (string)v : v.ToString(Newtonsoft.Json.Formatting.None);
        }

        static int Int(JToken t, string key, int def)
        {
            JToken v = t[key];
            int i;
            // The token's text is parsed, so both 7 and "7" give 7. A value such as 7.5, null or
            // other text gives def.
            return v != null && int.TryParse(v.ToString(), out i) ? i : def;
        }

        static E Enum<E>(JToken t, string key, E def) where E : struct
        {
            string s = Str(t, key);
            E e;
            // Names match without regard to case, so "RT" gives rt. Numeric strings such as "1"
            // also parse.
            return s != null && System.Enum.TryParse<E>(s, true, out e) ? e : def;
        }

        public override string ToString()
        {
            return (IsQueue ? "queue " + QueueId : IsChallenge ? "challenge " + GameId : "game " + GameId) + " " + Title + ": " + Subtitle;
        }
    }
}
