/*
 * Gives board code one entry point for input. The mode methods forward to the QualeniaInputManager
 * stack: Set clears every mode before pushing, Push suspends the current top, and Pop resumes the
 * mode below. GetScroller finds a scroller by its GameObject name.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The board's card system: the stack of input modes and the named scrollers.
/// </summary>
public class QualeniaCardSystem : MonoBehaviour
{
    public QualeniaInputManager InputManager = new QualeniaInputManager();
    public QualeniaBaseScroller[] scrollers = new QualeniaBaseScroller[0];

    public void SetInputMode(QualeniaInputMode mode)
    {
        InputManager.Set(mode);
    }

    public void PushInputMode(QualeniaInputMode mode)
    {
        InputManager.Push(mode);
    }

    public void PushInputMode(Func<IDisposable> activate, string name)
    {
        InputManager.Push(activate, name);
    }

    public void PopInputMode()
    {
        InputManager.Pop();
    }

    public QualeniaBaseScroller GetScroller(string name)
    {
        return scrollers.FirstOrDefault(s => s.name == name);
    }
}
