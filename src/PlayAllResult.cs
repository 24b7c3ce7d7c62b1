using System.Collections.Generic;

/// <summary>
/// The cards "play all" plays, or why it plays none.
/// </summary>
public class PlayAllResult
{
    public List<GameCard> cards = new List<GameCard>();
    public string error;
}
