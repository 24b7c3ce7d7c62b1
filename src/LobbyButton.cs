using com.belvaro.rtnetwork;

/// <summary>
/// A row of the older lobby: a button showing one game, challenge or queue. A click does what the
/// row is for, as LobbyButtonUI's does: open a running game, offer replay for an ended one, answer
/// a challenge made to me, or offer to cancel my challenge or queue entry.
/// </summary>
public class LobbyButton : GuiButton
{
    public OnlineMainScript screen;

    private MenuGameItem mItem;

    public MenuGameItem gameItem
    {
        get { return mItem; }
        set
        {
            mItem = value;
            gameObject.SetActive(value != null);
            if (value != null)
            {
                text = value.Title + " - " + value.Subtitle;
            }
        }
    }

    protected override void HandleButtonClick()
    {
        if (mItem == null || screen == null)
        {
            return;
        }
        if (mItem.IsQueue)
            screen.ShowCancelPopup(mItem, false);
        else if (mItem.IsChallenge)
        {
            if (mItem.IsChallenger)
                screen.ShowCancelPopup(mItem, true);
            else
                screen.GoChallengeScreen(mItem);
        }
        else if (mItem.IsEnded)
            screen.PromptEndedGame(mItem);
        else
            screen.StartOnlineGame(mItem);
    }
}
