/*
 * Fades a credits reward's image, caption and number together between transparent and white,
 * driven by frame time, and can also hide all three at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class VaultAnimCredits : VaultAnimItem {
	public RawImage image;
	public TextMeshProUGUI number;

	protected override IEnumerator ShowCoroutine(float fadeTime) {
		float t = 0.0f;
		while (t < 1.0f) {
			// t grows by the fraction of fadeTime that passed this frame; with fadeTime 1 and 0.5
			// s frames, the fade takes two frames.
			t += Time.deltaTime / fadeTime;
			Color c = Color.Lerp(Color.clear, Color.white, System.Math.Min(t, 1.0f));
			this.image.color = c;
			this.text.alpha = c.a;
			this.number.alpha = c.a;
			yield return null;
		}

		yield break;
	}

	protected override IEnumerator HideCoroutine(float fadeTime) {
		float t = 1.0f;
		while (t > 0.0f) {
			t -= Time.deltaTime / fadeTime;
			Color c = Color.Lerp(Color.clear, Color.white, System.Math.Min(t, 1.0f));
			this.image.color = c;
			this.text.alpha = c.a;
			this.number.alpha = c.a;
			yield return null;
		}

		yield break;
	}

	public override void Hide() {
		this.image.color = Color.clear;
		this.text.alpha = 0.0f;
		this.number.alpha = 0.0f;
	}
}
