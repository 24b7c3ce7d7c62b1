using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace com.belvaro.rtnetwork
{
    /// <summary>
    /// The rows of the activity list ("queues", "challenges", "games"), in the order the lobby
    /// shows them: what waits for me first (my turn, challenges to me), then running games, my
    /// challenges, queue entries, and ended games last; the server's order within each.
    /// </summary>
    public class GameList
    {
        private readonly List<MenuGameItem> mItems = new List<MenuGameItem>();

        public GameList()
        {
        }

        public GameList(JObject activity)
        {
            string me = OnlineInfoManager.Instance != null ? OnlineInfoManager.Instance.PlayerName : null;
            var all = new List<MenuGameItem>();
            foreach (JToken q in Array(activity, "queues"))
            {
                all.Add(MenuGameItem.FromQueue(q));
            }
            foreach (JToken c in Array(activity, "challenges"))
            {
                all.Add(MenuGameItem.FromChallenge(c, me));
            }
            foreach (JToken g in Array(activity, "games"))
            {
                all.Add(MenuGameItem.FromGame(g));
            }
            mItems.AddRange(all.Select((it, idx) => new { it, idx }).OrderBy(x => Rank(x.it)).ThenBy(x => x.idx).Select(x => x.it));
        }

        static IEnumerable<JToken> Array(JObject o, string key)
        {
            var a = o != null ? o[key] as JArray : null;
            return a != null ? (IEnumerable<JToken>)a : new JToken[0];
        }

        static int Rank(MenuGameItem it)
        {
            if (it.IsMyTurn) return 0;
            if (it.IsChallenge && !it.IsChallenger) return 1;
            if (it.IsGame && !it.IsEnded) return 2;
            if (it.IsChallenge) return 3;
            if (it.IsQueue) return 4;
            return 5;
        }

        public int Count
        {
            get { return mItems.Count; }
        }

        public MenuGameItem this[int i]
        {
            get { return mItems[i]; }
        }

        public IEnumerable<MenuGameItem> GetList()
        {
            return mItems;
        }
    }
}
