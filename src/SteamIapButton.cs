using UnityEngine;
using com.belvaro;

/// <summary>
/// The Steam store plug-in's purchase button, as a plain stand-in: this is not a Steam build, so
/// a purchase never starts.
/// </summary>
public class SteamIapButton : MonoBehaviour
{
    private string mTxnUrl;

    public string InitTxnUrl
    {
        set { mTxnUrl = value; }
    }

    public void StartPurchase()
    {
        QualeniaLogger.Log("[SteamIapButton] Steam is not running: no purchase (" + mTxnUrl + ")");
    }
}
