/// <summary>
/// The way IAppUi.ShowMessage presents a message: Normal or Popup.
/// </summary>
public enum GameMessageType
{
    Normal,
    Popup
}
