/*
 * Reads store button attributes from each UXML element, stores the purchase data on that element's
 * button manager, styles and wires its buy button, and collects the manager. After the whole
 * document is processed, PostprocessUxml hands the collected list to the store controller.
 * Elements with a Steam purchase component also get its sync URL.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using UnityEngine;
using UnityEngine.UI;

using TMPro;
using qualenia.uxml;
using qualenia.mhuie;

using com.belvaro.sts.EventBroker;

public class UxmlBuyButtonProcessor : UxmlCustomProcessor {
	[SerializeField]
	private StoreController store;

	private List<UxmlStoreButtonManager> buttons = new List<UxmlStoreButtonManager>();

	public override void ProcessElement(UxmlContext ctx, GameObject go, XmlElement el) {
		Uxml.WithComponent<UxmlStoreButtonManager>(go, (buttonManager) => {
			// "steamappid" must be an unsigned number; a button without one (a product not sold on
			// Steam) has 0.
			var info = new UxmlStoreButtonManager.PurchaseInfo() {
				text = Uxml.GetAttr(el, "text", string.Empty),
				googleId = Uxml.GetAttr(el, "googleid", string.Empty),
				appleId = Uxml.GetAttr(el, "appleid", string.Empty),
				steamAppId = Convert.ToUInt32(Uxml.GetAttr(el, "steamappid", "0")),
				googleSyncUrl = Uxml.GetAttr(el, "googlesyncurl", string.Empty),
				appleSyncUrl = Uxml.GetAttr(el, "applesyncurl", string.Empty)
			};

			print(info);

			// Setting PurchaseItem also copies its text into the manager's label.
			buttonManager.PurchaseItem = info;
			this.buttons.Add(buttonManager);

			// fontsize must parse as a float, or float.Parse throws.
			Uxml.Optional(el, "fontsize", (v) => {
				buttonManager.buyButton.GetComponentInChildren<TextMeshProUGUI>().fontSize = float.Parse(v);
			});

			Uxml.Optional(el, "text", (v) => {
				buttonManager.buyButton.GetComponentInChildren<TextMeshProUGUI>().text = v;
			});

			Uxml.Optional(el, "text.color", (v) => {
				buttonManager.buyButton.GetComponentInChildren<TextMeshProUGUI>().color = Uxml.ParseColor(v);
			});

			/////////////////////////////
			// Bind onclick to button //
			///////////////////////////
			buttonManager.buyButton.onClick.AddListener(() => {
				// The onclick attribute is read when the button is clicked, not at setup, and
				// falls back to the name nohandler.
				ctx.ClickHandler(Uxml.GetAttr(el, "onclick", "nohandler"));
			});

			// Buttons stay clickable unless the element sets interactable.
			buttonManager.buyButton.interactable = Uxml.GetAttr(el, "interactable", true);

			Uxml.Optional(el, "color.highlight", v => {
				Uxml.SetColor(buttonManager.buyButton, (c) => c.highlightedColor = Uxml.ParseColor(v));
			});

			Uxml.Optional(el, "color.normal", v => {
				Uxml.SetColor(buttonManager.buyButton, (c) => c.normalColor = Uxml.ParseColor(v));
			});

			Uxml.Optional(el, "color.pressed", v => {
				Uxml.SetColor(buttonManager.buyButton, (c) => c.pressedColor = Uxml.ParseColor(v));
			});
		});

		Uxml.WithComponent<SteamIapButton>(go, (steamButton) => {
			steamButton.InitTxnUrl = Uxml.GetAttr(el, "steamsyncurl", string.Empty);
		});
	}

	public override void PostprocessUxml(UxmlContext ctx, XmlElement root) {
		// The list holds every manager this processor instance has collected so far.
		this.store.Init(this.buttons);
	}
}
