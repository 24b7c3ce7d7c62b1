using System.Collections;
using UnityEngine;

/// <summary>
/// Card item of the vault (a foil card won): the card and its caption fade together.
/// </summary>
public class VaultAnimCard : VaultAnimItem {
	public Renderer cardRenderer;

	protected override IEnumerator ShowCoroutine(float fadeTime) {
		float t = 0.0f;
		while (t < 1.0f) {
			t += Time.deltaTime / fadeTime;
			this.text.alpha = System.Math.Min(t, 1.0f);
			yield return null;
		}
		cardRenderer.enabled = true;
	}

	protected override IEnumerator HideCoroutine(float fadeTime) {
		cardRenderer.enabled = false;
		float t = 1.0f;
		while (t > 0.0f) {
			t -= Time.deltaTime / fadeTime;
			this.text.alpha = System.Math.Max(t, 0.0f);
			yield return null;
		}
	}

	public override void Hide() {
		cardRenderer.enabled = false;
		this.text.alpha = 0.0f;
	}
}
