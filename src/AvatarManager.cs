/*
 * Shows one avatar slot. Assigning Avatar redraws the slot, and a null avatar hides the whole
 * slot.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AvatarManager : MonoBehaviour {
    public RawImage avatarImage;
    public Image avatarFrame;
    public TextMeshProUGUI label;
    public GameObject lockObject;
    public Color lockedColor;
    public Color availableColor;
    public Color selectedColor;

    private Avatar _avatar;

    public Avatar Avatar {
        get { return _avatar; }
        set {
            _avatar = value;
            Refresh();
        }
    }

    private void Refresh() {
        if ( _avatar == null ) {
            gameObject.SetActive( false );
            return;
        }

        gameObject.SetActive( true );
        // The texture is loaded from Resources by the avatar's name. A missing asset, or one that
        // is not a Texture2D, leaves the image with no texture.
        avatarImage.texture = Resources.Load( "avatar/" + _avatar.name ) as Texture2D;
        // A locked avatar never shows the selected frame, even when isSelected is set. Only an
        // unlocked avatar can get selectedColor.
        if ( _avatar.isLocked ) {
            avatarImage.color = lockedColor;
            avatarFrame.color = availableColor;
        } else {
            avatarImage.color = availableColor;
            if ( _avatar.isSelected ) {
                avatarFrame.color = selectedColor;
            } else {
                avatarFrame.color = availableColor;
            }
        }

        label.text = _avatar.text;
        lockObject.SetActive( _avatar.isLocked );
    }
}
