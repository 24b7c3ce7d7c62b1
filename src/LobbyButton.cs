using com.belvaro.rtnetwork;

/// <summary>
/// A row of the older lobby: a button showing one game, challenge or queue.
/// </summary>
public class LobbyButton : GuiButton
{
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
}
