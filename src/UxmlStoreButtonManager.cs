/*
 * Holds one store product's purchase data and label, and chooses by platform. Android gets the
 * Google id and sync URL, and other platforms get the Apple ones. Steam builds send a click to the
 * Steam purchase component instead of the callback.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class UxmlStoreButtonManager : MonoBehaviour {
	public struct PurchaseInfo {
		public string text;
		public string googleId;
		public string appleId;
		public UInt32 steamAppId;
		public string appleSyncUrl;
		public string googleSyncUrl;

		public override string ToString() {
			return string.Format("googleId {0}, appleId {1}, Steam App Id {2}, gSyncUrl {3}, iSyncUrl {4}", googleId, appleId, steamAppId, googleSyncUrl, appleSyncUrl);
		}
	}

	private PurchaseInfo purchaseItem;

	[SerializeField]
	public Button buyButton;

	[SerializeField]
	private TextMeshProUGUI label;

	[SerializeField]
	private SteamIapButton steamIapButton;

	public string unityStoreId {
		get {
			return PlatformSpecificObject.IsAndroidPlatform ?
				this.purchaseItem.googleId : this.purchaseItem.appleId;
		}
	}

	public string unitySyncUrl {
		get {
			return PlatformSpecificObject.IsAndroidPlatform ?
				this.purchaseItem.googleSyncUrl : this.purchaseItem.appleSyncUrl;
		}
	}

	public UInt32 steamAppId {
		get {
			return this.purchaseItem.steamAppId;
		}
	}

	public PurchaseInfo PurchaseItem {
		set {
			this.label.text     = value.text;
			this.purchaseItem   = value;			
		}
	}

	/// <summary>
	/// Each call adds another listener, so calling this twice makes one click fire twice.
	/// </summary>
	public void InitPurchaseButton(Action<PurchaseInfo> onClick) {
		if (PlatformSpecificObject.IsSteamBuild) {
			this.buyButton.onClick.AddListener(delegate {
				this.steamIapButton.StartPurchase();
			});
		} else {
			this.buyButton.onClick.AddListener(delegate {
				// purchaseItem is read at click time, so the callback gets the latest value
				// assigned to PurchaseItem.
				onClick(this.purchaseItem);
			});
		}
	}
}
