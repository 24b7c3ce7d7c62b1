using UnityEngine;

[System.Serializable]
public class DiscardCardGameEffect : GamePlayerEffect
{
    public int Value;
    // Scrap value instead of discarding
    public bool ScrapCard;
    
}
