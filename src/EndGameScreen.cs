using UnityEngine;

/// <summary>
/// The screen that shows a card won at the end of a mission.
/// </summary>
public class EndGameScreen : MonoBehaviour, IDescribed
{
    public string wonCard;
    public int count;

    public void SetWonCard(string cardName, int amount)
    {
        wonCard = cardName;
        count = amount;
    }

    public string Describe()
    {
        return wonCard != null ? "won " + count + " x " + wonCard : "";
    }
}
