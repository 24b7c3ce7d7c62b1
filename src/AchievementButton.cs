using UnityEngine;

/// <summary>
/// The board's button to the mission's achievements (shown in campaign games).
/// </summary>
public class AchievementButton : MonoBehaviour
{
}
