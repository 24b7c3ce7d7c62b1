using UnityEngine;

/// <summary>
/// What the player's gestures mean right now ("NullInput", "StandardInput", a prompt ...). The
/// card system keeps the modes on a stack; a mode is known by its object's name.
/// </summary>
public class QualeniaInputMode : MonoBehaviour
{
    // The input manager that holds the mode while it is on the stack.
    public QualeniaInputManager manager;

    public bool IsTop
    {
        get { return manager != null && manager.Top == this; }
    }

    public virtual void OnPush()
    {
    }

    public virtual void OnPop()
    {
    }

    public virtual void OnSuspend()
    {
    }

    public virtual void OnResume()
    {
    }
}
