using System;
using UnityEngine;

/// <summary>The look of a mission button, by the name a chapter's levels give (LevelInfo.buttonName).</summary>
[Serializable]
public class MissionButtonInfo
{
    public string buttonName;
    public Sprite normalSprite;
    public Sprite lockedSprite;
}
