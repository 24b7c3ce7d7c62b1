/*
 * Applies the title, font size, style and alignment from a UXML header element to the title text,
 * upper-casing the title, and hides the in-app header and back button.
 */
using UnityEngine;
using TMPro;
using qualenia.uxml;
using Utils;

public class UxmlHeader : MonoBehaviour {
    public TextMeshProUGUI title = null;
    public GameObject inAppHeader = null;
    public GameObject inAppBackButton = null;
}

class UxmlHeaderProcessor : UxmlCustomProcessor {
    public override void ProcessElement(UxmlContext ctx, GameObject go, System.Xml.XmlElement xe) {
        Uxml.WithComponent<UxmlHeader>(go, (t) => {
            t.title.text = Uxml.GetAttr(xe, "title", string.Empty).ToUpperInvariant();
            // Unset attributes fall back to size 30, bold and midline.
            t.title.fontSize = Uxml.GetAttr(xe, "fontsize", 30);
            t.title.fontStyle = Uxml.GetAddAttr(xe, "fontstyle", FontStyles.Bold);
            t.title.alignment = Uxml.GetAttr(xe, "alignment", TextAlignmentOptions.Midline);
            t.inAppHeader.SetActive(false);
            t.inAppBackButton.SetActive(false);
        });
    }
}
