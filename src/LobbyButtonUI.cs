using TMPro;
using UnityEngine;
using UnityEngine.UI;
using com.belvaro.rtnetwork;

/// <summary>
/// One row of the online lobby. Setting gameItem shows it (null hides the row); a click does
/// what the row is for: open a running game, offer replay for an ended one, answer a challenge
/// made to me, or offer to cancel my challenge or queue entry.
/// </summary>
public class LobbyButtonUI : MonoBehaviour
{
    public OnlineMainScriptUI screen;
    public TextMeshProUGUI titleLabel;
    public TextMeshProUGUI subtitleLabel;
    public GameObject myTurnMarker;
    public Button button;

    private MenuGameItem mItem;

    public MenuGameItem gameItem
    {
        get { return mItem; }
        set
        {
            mItem = value;
            gameObject.SetActive(value != null);
            if (value == null)
            {
                return;
            }
            if (titleLabel != null) titleLabel.text = value.Title;
            if (subtitleLabel != null) subtitleLabel.text = value.Subtitle;
            if (myTurnMarker != null) myTurnMarker.SetActive(value.IsMyTurn || (value.IsChallenge && !value.IsChallenger));
        }
    }

    void Start()
    {
        if (button != null)
        {
            button.onClick.AddListener(OnClick);
        }
    }

    public void OnClick()
    {
        if (mItem == null || screen == null)
        {
            return;
        }
        if (mItem.IsQueue)
        {
            screen.ShowCancelPopup(mItem, false);
        }
        else if (mItem.IsChallenge)
        {
            if (mItem.IsChallenger)
                screen.ShowCancelPopup(mItem, true);
            else
                screen.GoChallengeScreen(mItem);
        }
        else if (mItem.IsEnded)
        {
            screen.PromptEndedGame(mItem);
        }
        else
        {
            screen.StartCoroutine(screen.StartOnlineGame(mItem));
        }
    }
}
