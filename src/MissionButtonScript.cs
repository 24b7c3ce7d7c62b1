using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A mission button of the mission screen: its icon and its three challenge stars (lit from the
/// mission's achievement bits).
/// </summary>
public class MissionButtonScript : MonoBehaviour, IDescribed
{
    public Image icon;
    public GameObject[] stars = new GameObject[0];

    private int mStars;

    public int Stars
    {
        get { return mStars; }
    }

    public void SetStars(int achievementBits)
    {
        mStars = achievementBits;
        bool[] lit = { AchievementData.star1(achievementBits), AchievementData.star2(achievementBits), AchievementData.star3(achievementBits) };
        for (int i = 0; i < stars.Length && i < lit.Length; i++)
        {
            if (stars[i] != null)
            {
                stars[i].SetActive(lit[i]);
            }
        }
    }

    /// <summary>What the button shows: its sprite (the mission's, or the lock) and its stars.</summary>
    public string Describe()
    {
        string sprite = icon != null && icon.sprite != null ? icon.sprite.name : "";
        int n = (AchievementData.star1(mStars) ? 1 : 0) + (AchievementData.star2(mStars) ? 1 : 0) + (AchievementData.star3(mStars) ? 1 : 0);
        return "mission \"" + sprite + "\" stars " + n;
    }
}
