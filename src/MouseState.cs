/// <summary>
/// Where a pointer gesture on an object is (MouseHandlerScript).
/// </summary>
public enum MouseState
{
    NoState,
    MouseDown,
    Drag,
    LongPress
}
