using System;
using UnityEngine;
using TMPro;

/// <summary>
/// One player's chess clock on the board: counts down while its object is active, shows m:ss,
/// and calls onTimeOverAction once when it reaches zero.
/// </summary>
public class BattleboardClock : MonoBehaviour
{
    public TextMeshProUGUI label;
    public int mDisplaySecs;
    public Action onTimeOverAction;

    private float mSecs;
    private bool mTimeOver;

    public void SetTimer(int secs)
    {
        mSecs = Mathf.Max(0, secs);
        mTimeOver = false;
        Show();
    }

    void Update()
    {
        if (mTimeOver)
        {
            return;
        }
        mSecs = Mathf.Max(0f, mSecs - Time.deltaTime);
        Show();
        if (mSecs <= 0f)
        {
            mTimeOver = true;
            if (onTimeOverAction != null)
            {
                onTimeOverAction();
            }
        }
    }

    void Show()
    {
        mDisplaySecs = Mathf.CeilToInt(mSecs);
        if (label != null)
        {
            label.text = string.Format("{0}:{1:D2}", mDisplaySecs / 60, mDisplaySecs % 60);
        }
    }
}
