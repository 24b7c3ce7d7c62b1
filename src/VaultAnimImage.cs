/*
 * Fades an image reward and its caption in and out over fadeTime seconds of frame time, and can
 * also hide both at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class VaultAnimImage : VaultAnimItem {
	public RawImage image;

	protected override IEnumerator ShowCoroutine(float fadeTime) {
		float t = 0.0f;
		while (t < 1.0f) {
			t += Time.deltaTime / fadeTime;
			Color c = Color.Lerp(Color.clear, Color.white, System.Math.Min(t, 1.0f));
			this.image.color = c;
			this.text.alpha = c.a;
			yield return null;
		}

		yield break;
	}

	protected override IEnumerator HideCoroutine(float fadeTime) {
		float t = 1.0f;
		while (t > 0.0f) {
			t -= Time.deltaTime / fadeTime;
			// The last frame can push t below zero; Color.Lerp clamps it, so the alpha ends at
			// exactly 0.
			Color c = Color.Lerp(Color.clear, Color.white, System.Math.Min(t, 1.0f));
			this.image.color = c;
			this.text.alpha = c.a;
			yield return null;
		}

		yield break;
	}

	public override void Hide() {
		this.image.color = Color.clear;
		this.text.alpha = 0.0f;
	}
}
