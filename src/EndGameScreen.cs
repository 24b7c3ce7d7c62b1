using UnityEngine;

/// <summary>
/// The screen that shows a card won at the end of a mission.
/// </summary>
public class EndGameScreen : MonoBehaviour
{
    public string wonCard;
    public int count;

    public void SetWonCard(string cardName, int amount)
    {
        wonCard = cardName;
        count = amount;
    }
}
