using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>One challenge row of the mission screen: its star icon and its description.</summary>
[Serializable]
public class AchievementLine
{
    public Image icon;
    public Sprite grayStar;
    public Sprite activeStar;
    public TextMeshProUGUI description;
}
