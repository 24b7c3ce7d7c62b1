using UnityEngine;

/// <summary>
/// The large card over the board ("ZoomCard"): it shows the board's zoomed card, and a click on
/// it puts the card back, unless a tutorial holds it (frozen). Its children are the glows a
/// tutorial lights on the card's parts (ZoomCard-IconGlow, -CostGlow, -ScrapGlow, -ShieldGlow).
/// </summary>
public class ZoomCardScript2 : MonoBehaviour
{
    public bool frozen;

    public bool IsZoomed
    {
        get { return AppUi.Instance != null && AppUi.Instance.IsZoomed; }
    }

    void OnMouseUp()
    {
        if (IsZoomed && !frozen) AppUi.Instance.Unzoom();
    }
}
