/*
 * Shows a card model inside a UXML layout. The material attribute chooses a named cosmetic
 * material, the default material, or a hires bundle texture. After layout, a coroutine rotates
 * landscape cards and scales the model to fit the element's rect, and the processor routes the
 * card button's clicks to the context's onclick handler.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;

using qualenia.uxml;
using qualenia.math;

using com.belvaro;
using com.belvaro.sts.EventBroker;

public class UxmlCardMesh : MonoBehaviour {
    public Renderer cardRenderer = null;
	public SpecialEffectsMap cosmeticMap;
	public Button button;

	public Vector2 rectSize;
	public float baseScale;

    public void Init(string materialName) {
		if (!this.cosmeticMap) {
			throw new Exception("UxmlCardMesh: Cosmetic Map reference not set");
		}

        if (string.IsNullOrEmpty(materialName)) {
			this.cardRenderer.material = this.cosmeticMap.DefaultMaterial;
			return;
        }

		if (this.cosmeticMap.HasMaterial(materialName)) {
			this.cardRenderer.material = this.cosmeticMap.GetMaterial(materialName);
			return;
		}

        // The name is neither empty nor a cosmetic, so the texture goes onto the renderer's
        // current material; a failed bundle load is logged and leaves that material as it was.
        try {
            Texture2D texture = BundleManager.Instance.LoadAsset<Texture2D>("hires", materialName);
            this.cardRenderer.material.mainTexture = texture;
        } catch {
            QualeniaLogger.LogError($"UxmlCardMesh: Invalid card material name '{materialName}'");
            return;
        }
    }
}

class UxmlCardMeshProcessor : UxmlCustomProcessor {
    public override void ProcessElement(UxmlContext ctx, GameObject go, System.Xml.XmlElement xe) {
        Uxml.WithComponent<UxmlCardMesh>(go, (t) => {
            t.Init(Uxml.GetAttr<string>(xe, "material", null));

			t.button.onClick.AddListener(() => {
				ctx.ClickHandler(Uxml.GetAttr(xe, "onclick", "nohandler"));
			});
        });
    }

	public override void PostProcessElement(UxmlContext ctx, GameObject go, System.Xml.XmlElement xe) {
		bool landscape = Uxml.GetAttr(xe, "landscape", false);

		this.StartCoroutine(this.FitCardModel(go, landscape));
	}

	private IEnumerator FitCardModel(GameObject go, bool isLandscape) {
		// Waits for the end of the frame so the RectTransform has its laid-out size before it is
		// measured.
		yield return new WaitForEndOfFrame();

		Uxml.WithComponent<UxmlCardMesh>(go, (t) => {
			var canvasRect = go.GetComponent<RectTransform>();
			var canvasSize = canvasRect.rect.size;

			if (isLandscape) {
				go.transform.Rotate(new Vector3(0, 0, -90));
			}

			// Landscape swaps the card's width and height. With a 200x300 canvas, rectSize 2x3 and
			// baseScale 1, both factors are 100, and the smaller one is used so the whole card
			// fits.
			float xScaling = (canvasSize.x / (isLandscape ? t.rectSize.y : t.rectSize.x)) * t.baseScale;
			float yScaling = (canvasSize.y / (isLandscape ? t.rectSize.x : t.rectSize.y)) * t.baseScale;

			var buttonRect = go.GetComponent<UxmlCardMesh>().button.GetComponent<RectTransform>();
			buttonRect.localScale = isLandscape ? new Vector3(1f, t.rectSize.y / t.rectSize.x, 1f) : new Vector3(t.rectSize.x / t.rectSize.y, 1f, 1f);
			t.cardRenderer.transform.localScale = Vector3.one * Mathf.Min(xScaling, yScaling);
		});
	}
}
