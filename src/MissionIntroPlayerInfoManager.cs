using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>A player's panel of the mission screen: authority, name and avatar.</summary>
public class MissionIntroPlayerInfoManager : MonoBehaviour
{
    public TextMeshProUGUI authLabel;
    public TextMeshProUGUI playerNameLabel;
    public RawImage avatarImage;
}
