/// <summary>
/// The placements a message box popup can be given; CenterAnchor is the popup's default.
/// </summary>
public enum MessageBoxInputPopupAnchor
{
    CenterAnchor,
    TopAnchor,
    BottomAnchor
}
