/*
 * Fills a message popup with its text and button labels, and turns clicks on its yes and no
 * buttons into onYesClick and onNoClick events, each raised with this popup as sender. The buttons
 * get their listeners once, from Awake or from InitUI, whichever runs first.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using qualenia.Functional;

/// <summary>
/// A message with a yes button and an optional no button, shown and hidden with SetActive. The
/// buttons call onYesClick / onNoClick (sender: this popup).
/// </summary>
public class MessageBoxInputPopup : MonoBehaviour
{
    public TextMeshProUGUI descriptionLabel;
    public Button yesButton;
    public TextMeshProUGUI yesLabel;
    public Button noButton;
    public TextMeshProUGUI noLabel;
    public MessageBoxInputPopupAnchor anchor = MessageBoxInputPopupAnchor.CenterAnchor;

    public EventHandler onYesClick;
    public EventHandler onNoClick;

    private bool mListening;

    void Awake()
    {
        Listen();
    }

    private void Listen()
    {
        // Awake and InitUI both call this. The flag stops a second call from adding each listener
        // again, which would raise every click event twice.
        if (mListening) return;
        mListening = true;
        if (yesButton != null)
        {
            // If a label is left unset, it falls back to the first TextMeshProUGUI under the
            // button.
            if (yesLabel == null) yesLabel = yesButton.GetComponentInChildren<TextMeshProUGUI>();
            yesButton.onClick.AddListener(YesClick);
        }
        if (noButton != null)
        {
            if (noLabel == null) noLabel = noButton.GetComponentInChildren<TextMeshProUGUI>();
            noButton.onClick.AddListener(NoClick);
        }
    }

    public void InitUI(string message, string yesText, Option<string> noText, MessageBoxInputPopupAnchor anchor)
    {
        Listen();
        this.anchor = anchor;
        if (descriptionLabel != null) descriptionLabel.text = message;
        if (yesLabel != null) yesLabel.text = yesText;
        if (noButton != null)
        {
            // When there is no no-text, the no button is hidden and only the yes choice remains;
            // the no label then keeps its old text.
            noButton.gameObject.SetActive(noText.IsSome);
            if (noText.IsSome && noLabel != null) noLabel.text = noText.Value;
        }
    }

    public void YesClick()
    {
        if (onYesClick != null) onYesClick(this, EventArgs.Empty);
    }

    public void NoClick()
    {
        if (onNoClick != null) onNoClick(this, EventArgs.Empty);
    }
}
