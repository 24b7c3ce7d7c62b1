using UnityEngine;

/// <summary>
/// The large card over the board ("ZoomCard") under the name the tutorials look it up by: the
/// board's ZoomCardScript. Its children are the glows a tutorial lights on the card's parts
/// (ZoomCard-IconGlow, -CostGlow, -ScrapGlow, -ShieldGlow). A click on it puts back a zoomed deck or
/// discard pile too.
/// </summary>
public class ZoomCardScript2 : ZoomCardScript
{
    void OnMouseUp() { if (ui.ZoomedCards != null) ui.Unzoom(); }
}
