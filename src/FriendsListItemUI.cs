/*
 * Fills one row of the favourites list from an item, or blanks it when there is no item, and
 * passes the row's buttons on to the owning challenge screen. The stored item is what SelectFriend
 * and RemoveFriendClick act on; with no item or no screen, both do nothing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the favourites list on the challenge screen: name, level, record and avatar, on a
/// background that alternates by row. Clicking the name puts it in the challenge field; the
/// remove button asks before removing the favourite.
/// </summary>
public class FriendsListItemUI : MonoBehaviour
{
    public OnlineStartChallengeScreenUI screen;
    public TextMeshProUGUI nameLabel;
    public TextMeshProUGUI levelLabel;
    public TextMeshProUGUI recordLabel;
    public RawImage avatarImage;
    public Image background;
    public Color oddColor = new Color(1f, 1f, 1f, 0.1f);
    public Color evenColor = new Color(1f, 1f, 1f, 0.0f);
    public GameObject contents;

    /// <summary>
    /// Null while the row is blank; both button handlers check it before they act.
    /// </summary>
    private OnlineStartChallengeScreenUI.FriendsListItem mItem;

    public void SetFields(OnlineStartChallengeScreenUI.FriendsListItem item, bool odd)
    {
        mItem = item;
        SetBackground(odd);
        if (contents != null) contents.SetActive(true);
        if (nameLabel != null) nameLabel.text = item.playerName;
        if (levelLabel != null) levelLabel.text = "L" + item.level;
        if (recordLabel != null) recordLabel.text = item.record;
        // Loads the avatar by name from the Resources avatar folder; a missing resource, or one
        // that is not a Texture2D, leaves the image with a null texture.
        if (avatarImage != null) avatarImage.texture = Resources.Load("avatar/" + item.avatar) as Texture2D;
    }

    /// <summary>
    /// Keeps the alternating background so an empty row still fits the stripes, but hides the
    /// contents and clears the labels; the avatar texture is left as it was.
    /// </summary>
    public void SetInactive(bool odd)
    {
        mItem = null;
        SetBackground(odd);
        if (contents != null) contents.SetActive(false);
        if (nameLabel != null) nameLabel.text = string.Empty;
        if (levelLabel != null) levelLabel.text = string.Empty;
        if (recordLabel != null) recordLabel.text = string.Empty;
    }

    void SetBackground(bool odd)
    {
        if (background != null)
        {
            background.color = odd ? oddColor : evenColor;
        }
    }

    public void SelectFriend()
    {
        if (mItem != null && screen != null)
        {
            screen.playerField.text = mItem.playerName;
        }
    }

    public void RemoveFriendClick()
    {
        if (mItem == null || screen == null)
        {
            return;
        }
        // Copied into a local so that the Yes handler removes this name, even if the row is filled
        // with another item before the click.
        string name = mItem.playerName;
        // Both handlers on the shared popup are replaced on each click, so the popup acts only for
        // the row that opened it last.
        screen.removeFriendPopup.onNoClick = (o, e) => screen.removeFriendPopup.gameObject.SetActive(false);
        screen.removeFriendPopup.onYesClick = (o, e) => screen.RemoveFriend(name);
        screen.removeFriendPopup.descriptionLabel.text = string.Format("Remove {0} from your favorites?", name);
        screen.removeFriendPopup.gameObject.SetActive(true);
    }
}
