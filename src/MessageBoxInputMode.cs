using System;
using UnityEngine;

/// <summary>
/// A yes/no prompt over the board, hosting a MessageBoxInputHandler: while it is the top mode it
/// shows the message and its buttons; a button pops the mode, then runs its action.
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
        handler = new MessageBoxInputHandler(AppUi.Instance, message, yes, no, () => Run(yesAction), () => Run(noAction));
    }

    public void Setup(string message, string yes, string no, Action yesAction, MessageBoxInputPopupAnchor anchor)
    {
        Setup(message, yes, no, yesAction, null, anchor);
    }

    public void Setup(string message, string yes, Action yesAction, MessageBoxInputPopupAnchor anchor)
    {
        Setup(message, yes, null, yesAction, null, anchor);
    }

    private static void Run(Action action)
    {
        if (action != null)
        {
            action();
        }
    }
}
