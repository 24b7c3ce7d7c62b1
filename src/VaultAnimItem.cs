/*
 * Base for vault reward items: on Start it sets the caption outline colour and hides the item at
 * once, and its public Show and Hide coroutines run the subclass fades.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public abstract class VaultAnimItem : MonoBehaviour {
    public TextMeshProUGUI text = null;
    public Color textOutlineColor = new Color(0.36f, 0.320f, 0f);

    private void Start() {
        this.text.outlineColor = this.textOutlineColor;
        this.Hide();
    }

    protected abstract IEnumerator ShowCoroutine(float fadeTime);
    protected abstract IEnumerator HideCoroutine(float fadeTime);

    public IEnumerator Show(float fadeTime) {
        yield return this.ShowCoroutine(fadeTime);
    }

    public IEnumerator Hide(float fadeTime) {
        yield return this.HideCoroutine(fadeTime);
    }

    public abstract void Hide();
}
