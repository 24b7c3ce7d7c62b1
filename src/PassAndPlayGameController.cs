/// <summary>
/// The controller of two players on one device: the board's local player is whoever's turn it
/// is (the handler swaps them after each turn).
/// </summary>
public class PassAndPlayGameController : SaveGameController
{
    /// <summary>
    /// After the players were swapped: the new local player gets the input.
    /// </summary>
    public void PostEndTurnEvents()
    {
        HandleInputMode();
    }
}
