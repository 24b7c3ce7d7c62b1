using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One expansion's button of the expansion picker. Status: 0 = without, 1 = with, 2 = either (only
/// withEitherMode). A click steps the status and saves it under the button's pref key (an empty key:
/// not saved). An expansion whose package is not owned is locked: it stays at 0, unless
/// allowLockedAndActive.
/// </summary>
public class ExpansionToggleButtonUI : MonoBehaviour
{
    public ExpansionButtonInfo bi;
    public ScreenHelper screenHelper;
    public bool withEitherMode;
    public bool allowLockedAndActive;
    public Button button;
    public TextMeshProUGUI label;
    public GameObject lockIcon;

    private int mStatus;
    private string mPrefKey = string.Empty;
    private bool mListening;

    public bool IsLocked
    {
        get { return bi != null && !Registration.Instance.IsPurchase(bi.lockType) && !allowLockedAndActive; }
    }

    public int Status
    {
        get { return mStatus; }
        set
        {
            mStatus = IsLocked ? 0 : value;
            Refresh();
        }
    }

    void Awake()
    {
        if (button == null) button = GetComponent<Button>();
        if (label == null) label = GetComponentInChildren<TextMeshProUGUI>();
        if (button != null && !mListening)
        {
            mListening = true;
            button.onClick.AddListener(OnClick);
        }
    }

    /// <summary>Takes the status saved under key (0 when none; an empty key keeps the status unsaved).</summary>
    public void SetPref(string key)
    {
        mPrefKey = key ?? string.Empty;
        if (mPrefKey.Length > 0)
        {
            Status = PlayerPrefs.GetInt(mPrefKey, 0);
        }
        else
        {
            Refresh();
        }
    }

    public void SavePref()
    {
        if (mPrefKey.Length == 0)
        {
            return;
        }
        PlayerPrefs.SetInt(mPrefKey, mStatus);
        PlayerPrefs.Save();
    }

    public void OnClick()
    {
        if (IsLocked)
        {
            return;
        }
        Status = (mStatus + 1) % (withEitherMode ? 3 : 2);
        SavePref();
    }

    private void Refresh()
    {
        if (bi == null)
        {
            return;
        }
        if (lockIcon != null)
        {
            lockIcon.SetActive(IsLocked);
        }
        if (label != null)
        {
            string name;
            if (!StarRealmsExpansionNames.Names.TryGetValue(bi.expansion, out name)) name = bi.expansion.ToString();
            string[] states = { "off", "on", "either" };
            label.text = name + ": " + (IsLocked ? "locked" : states[Mathf.Clamp(mStatus, 0, 2)]);
        }
    }
}
