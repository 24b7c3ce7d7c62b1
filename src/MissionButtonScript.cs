using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A mission button of the mission screen: its icon and its three challenge stars (lit from the
/// mission's achievement bits).
/// </summary>
public class MissionButtonScript : MonoBehaviour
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
}
