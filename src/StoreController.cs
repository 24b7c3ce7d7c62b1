using System.Collections.Generic;
using UnityEngine;
using TMPro;
using com.belvaro;

/// <summary>
/// The store page's purchases: each buy button the markup makes buys its product through the
/// billing plug-in, and the answer is shown in status. A purchase is recorded by the server
/// (restore purchases fetches it), never here.
/// </summary>
public class StoreController : MonoBehaviour
{
    public GoogleIabHelper iab;
    public TextMeshProUGUI status;

    void Awake()
    {
        iab.Initialize(err => QualeniaLogger.Log("[StoreController] billing " + (err ?? "ready")));
    }

    public void Init(List<UxmlStoreButtonManager> buttons)
    {
        foreach (UxmlStoreButtonManager button in buttons)
        {
            button.InitPurchaseButton(info => Purchase(button.unityStoreId));
        }
    }

    public void Purchase(string sku)
    {
        QualeniaLogger.Log("[StoreController] Purchase " + sku);
        status.text = "Purchasing...";
        iab.Purchase(sku, err =>
        {
            status.text = err == null ? "Purchase sent: restore purchases to unlock it." : "Purchase failed: " + err;
            QualeniaLogger.Log("[StoreController] " + status.text);
        });
    }
}
