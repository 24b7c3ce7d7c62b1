using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using com.belvaro;

/// <summary>
/// The ad block's rotation, beside an ad handler (AdScriptHandlerUI, or the older AdScriptHandler):
/// reads the ads (Resources "ads"), lets the handler's FilterAds decide which show, then shows the
/// shown ones in turn, showTime seconds each. AdClicked opens the current ad.
/// </summary>
public class AdRotation : MonoBehaviour
{
    public float showTime = 5f;
    public List<AdData> ads = new List<AdData>();
    public AdData current;

    private AdScriptHandlerUI mHandlerUI;
    private AdScriptHandler mHandler;

    IEnumerator Start()
    {
        mHandlerUI = GetComponent<AdScriptHandlerUI>();
        mHandler = GetComponent<AdScriptHandler>();
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(Resources.Load<TextAsset>("ads").text);
        foreach (XmlElement el in doc.DocumentElement.ChildNodes.OfType<XmlElement>())
        {
            AdData ad = new AdData { url = el.GetAttribute("url"), title = el.GetAttribute("title"), description = el.GetAttribute("description") };
            if (mHandlerUI != null) mHandlerUI.FilterAds(ad); else mHandler.FilterAds(ad);
            ads.Add(ad);
        }
        List<AdData> shown = ads.Where(a => a.IsEnabled).ToList();
        QualeniaLogger.Log("[AdRotation] showing " + string.Join(", ", shown.Select(a => a.url).ToArray()));
        while (shown.Count > 0)
        {
            foreach (AdData ad in shown)
            {
                current = ad;
                if (mHandlerUI != null) mHandlerUI.ShowAd(ad); else mHandler.ShowAd(ad);
                yield return new WaitForSeconds(showTime);
                if (mHandlerUI != null) mHandlerUI.HideAd(); else mHandler.HideAd();
            }
        }
    }

    public void AdClicked()
    {
        if (current == null)
        {
            return;
        }
        QualeniaLogger.Log("[AdRotation] clicked " + current.url);
        if (!current.url.StartsWith("#"))
        {
            Application.OpenURL(current.url);
        }
        else if (mHandlerUI != null)
        {
            mHandlerUI.HandleCustomAd(current);
        }
        else
        {
            mHandler.HandleCustomAd(current);
        }
    }
}
