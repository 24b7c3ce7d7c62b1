using UnityEngine;

/// <summary>
/// The large card over the board ("ZoomCard") under the name the tutorials look it up by: the
/// board's ZoomCardScript. Its children are the glows a tutorial lights on the card's parts
/// (ZoomCard-IconGlow, -CostGlow, -ScrapGlow, -ShieldGlow).
/// </summary>
public class ZoomCardScript2 : ZoomCardScript
{
}
