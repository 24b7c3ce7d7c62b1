/*
 * Groups the header, graphic, aspect fitter and text of one ad slot.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[ System.Serializable ]
public class BuyExpansionScriptAd {
    public TextMeshProUGUI header;
    public Image graphic;
    public AspectRatioFitter fitter;
    public TextMeshProUGUI text;
}
