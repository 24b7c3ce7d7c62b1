using UnityEngine;

/// <summary>
/// What the player's gestures mean right now ("NullInput", "StandardInput", a prompt ...). The
/// card system keeps the modes on a stack; a mode is known by its object's name. A mode hosts an
/// InputHandler: the gestures on the cards go to the top mode's handler (FlexEventTrigger).
/// </summary>
public class QualeniaInputMode : MonoBehaviour
{
    // The input manager that holds the mode while it is on the stack.
    public QualeniaInputManager manager;
    public InputHandler handler;
    // Made for one pushed handler (AppUi.PushInputHandler(InputHandler)): gone when popped.
    public bool transient;

    public bool IsTop
    {
        get { return manager != null && manager.Top == this; }
    }

    public virtual void OnPush()
    {
        if (handler != null) handler.OnPush();
    }

    public virtual void OnPop()
    {
        if (handler != null) handler.OnPop();
        if (transient) Destroy(gameObject);
    }

    public virtual void OnSuspend()
    {
        if (handler != null) handler.OnSuspend();
    }

    public virtual void OnResume()
    {
        if (handler != null) handler.OnResume();
    }

    void Update()
    {
        if (IsTop && handler != null) handler.Update();
    }

    void OnGUI()
    {
        if (IsTop && handler != null) handler.OnGui();
    }
}
