using System;
using UnityEngine;

/// <summary>
/// A yes/no prompt over the board. While it is the top mode it shows the message and its
/// buttons; a button pops the mode, then runs its action.
/// </summary>
public class MessageBoxInputMode : QualeniaInputMode
{
    public string message;
    public string yes;
    public string no;
    public MessageBoxInputPopupAnchor anchor;
    private Action mYesAction;
    private Action mNoAction;

    public void Setup(string message, string yes, string no, Action yesAction, Action noAction, MessageBoxInputPopupAnchor anchor)
    {
        this.message = message;
        this.yes = yes;
        this.no = no;
        mYesAction = yesAction;
        mNoAction = noAction;
        this.anchor = anchor;
    }

    public void Setup(string message, string yes, string no, Action yesAction, MessageBoxInputPopupAnchor anchor)
    {
        Setup(message, yes, no, yesAction, null, anchor);
    }

    public void Setup(string message, string yes, Action yesAction, MessageBoxInputPopupAnchor anchor)
    {
        Setup(message, yes, null, yesAction, null, anchor);
    }

    void OnGUI()
    {
        if (!IsTop)
        {
            return;
        }
        GUILayout.Label(message);
        if (GUILayout.Button(yes))
        {
            Answer(mYesAction);
        }
        else if (no != null && GUILayout.Button(no))
        {
            Answer(mNoAction);
        }
    }

    private void Answer(Action action)
    {
        manager.Pop();
        if (action != null)
        {
            action();
        }
    }
}
