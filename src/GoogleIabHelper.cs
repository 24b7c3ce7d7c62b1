/*
 * Connects the game to Google Play in-app billing through the GoogleIAB plugin and its
 * GoogleIABManager events. Initialize subscribes the private handlers and starts the service, and
 * each request stores a callback that the matching event later calls with null on success or the
 * error text. Query results are kept in PurchaseHistory and Inventory for GetInventory to search.
 * OnDisable unsubscribes and unbinds, and GoogleIabConsumeHelper holds one sku so it can be
 * consumed later.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoogleIabConsumeHelper
{
	public string sku;
	
	public GoogleIabConsumeHelper(string s)
	{
		sku = s;
	}

	public void Consume()
	{
		GoogleIAB.consumeProduct(sku);
	}
}

public class GoogleIabHelper : MonoBehaviour
{
	/// <summary>
	/// There is one callback per kind of request, so a second Purchase or QueryInventory before the
	/// first answers replaces the earlier callback.
	/// </summary>
	private IabDelegate mInitDelegate;
	private IabDelegate mQueryDelegate;
	private IabDelegate mPurchaseDelegate;
	
	public GooglePurchase LastPurchase;
	public List<GooglePurchase> PurchaseHistory;
	public List<GoogleSkuInfo> Inventory;

	// Intialization
	// Result: null or error message
	public void Initialize(IabDelegate dlg)
	{
		Debug.Log("GoogleIabHelper.Initialize()");
		GoogleIABManager.billingSupportedEvent += billingSupported;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupported;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent += purchaseFailed;
		GoogleIABManager.consumePurchaseSucceededEvent += consumeSucceeded;
		GoogleIABManager.consumePurchaseFailedEvent += consumeFailed;
		GoogleIABManager.queryInventorySucceededEvent += querySuceeded;
		GoogleIABManager.queryInventoryFailedEvent += queryFailed;

		mInitDelegate = dlg;
		
		string base64EncodedPublicKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
		GoogleIAB.init(base64EncodedPublicKey);		
	}

	public void OnDisable()
	{
		GoogleIABManager.billingSupportedEvent -= billingSupported;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupported;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailed;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumeSucceeded;
		GoogleIABManager.consumePurchaseFailedEvent -= consumeFailed;
		GoogleIABManager.queryInventorySucceededEvent -= querySuceeded;
		GoogleIABManager.queryInventoryFailedEvent -= queryFailed;
		GoogleIAB.unbindService(); // it's a good idea to unbind when menus are un-loaded. also, add the Settings.AutoConnectToPlayServices to your AndroidManifest
	}
	
	// Inventory and purchase

	public void QueryInventory(string[] sku, IabDelegate dlg)
	{
		mQueryDelegate = dlg;
		GoogleIAB.queryInventory(sku);
	}
	
	public void Purchase(string sku, IabDelegate dlg)
	{
		mPurchaseDelegate = dlg;
		GoogleIAB.purchaseProduct(sku);
	}
	
	//Important: the item got consumed by the game, so that the user can make another purchase.
	public void Consume(string sku)
	{
		GoogleIAB.consumeProduct(sku);
	}

	// Callbacks

	private void billingSupported() 
	{
		Debug.Log("GoogleIabHelper.billingSupported()");
		
		// The init callback is cleared after its first call, so later billing events do not report
		// again.
		if (mInitDelegate != null)
		{
			mInitDelegate(null);
			mInitDelegate = null;
		}
	}

	private void billingNotSupported(string error) 
	{
		Debug.Log("GoogleIabHelper.billingNotSupported() " + error);

		if (mInitDelegate != null)
		{
			mInitDelegate(error);
			mInitDelegate = null;
		}
	}

	private void purchaseSucceeded(GooglePurchase purchase) 
	{
		Debug.Log("GoogleIabHelper.purchaseSucceeded()");

		LastPurchase = purchase;
		// Purchase must have set this callback before the event fires; it is called without a null
		// check and stays set afterwards.
		mPurchaseDelegate(null);
	}

	private void purchaseFailed(string error)
	{
		Debug.Log("GoogleIabHelper.purchaseFailed() " + error);
		mPurchaseDelegate(error);
	}
	
	/// <summary>
	/// Consume results are only logged; no callback is told.
	/// </summary>
	private void consumeSucceeded(GooglePurchase purchase)
	{
		Debug.Log("GoogleIabHelper.consumeSucceeded()");
	}

	private void consumeFailed(string error) 
	{
		Debug.Log("GoogleIabHelper.consumeFailed() " + error );
	}

	private void querySuceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> inv) 
	{
		Debug.Log("GoogleIabHelper.querySuceeded()");

		PurchaseHistory = purchases;
		Inventory = inv;
		mQueryDelegate(null);
	}
	
	/// <summary>
	/// Returns the first entry whose productId matches, or null when no query has stored an
	/// inventory yet or nothing matches.
	/// </summary>
	public GoogleSkuInfo GetInventory(string sku)
	{
		if (Inventory == null)
		{
			return null;
		}

		Debug.Log("GoogleIabHelper.GetInventory() count=" + Inventory.Count);
		
		foreach (GoogleSkuInfo si in Inventory)
		{
			if (si.productId == sku)
			{
				return si;
			}
			else
			{
				Debug.Log("GoogleIabHelper.GetInventory() No Match " + si.productId);
			}
		}

		return null;
	}

	/// <summary>
	/// Uses the same callback as a successful query; non-null text marks the failure.
	/// </summary>
	private void queryFailed(string error) 
	{
		Debug.Log("GoogleIabHelper.queryFailed() " + error );
		mQueryDelegate(error);
	}
}
