using Newtonsoft.Json;

namespace com.belvaro
{
    /// <summary>
    /// One stored move of an online game, as the game moves call lists it and the game websocket
    /// pushes it: its order (1, 2, ...), the move, and the game's row version after it.
    /// </summary>
    public class SrNetworkMoveInfo
    {
        public int moveorder;

        [JsonConverter(typeof(GameMoveJsonConverter))]
        public GameMove movedata;

        public string rowversion;
    }
}
