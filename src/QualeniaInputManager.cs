using System;
using System.Collections.Generic;

/// <summary>
/// The stack of input modes. A mode below the top is suspended; an ad-hoc mode is an activation
/// whose result is disposed when it stops being the top.
/// </summary>
public class QualeniaInputManager
{
    private class Entry
    {
        public QualeniaInputMode mode;
        public string name;
        public Func<IDisposable> activate;
        public IDisposable active;
    }

    private List<Entry> mStack = new List<Entry>();

    public QualeniaInputMode Top
    {
        get { return mStack.Count > 0 ? mStack[mStack.Count - 1].mode : null; }
    }

    public string PeekName()
    {
        return mStack.Count > 0 ? mStack[mStack.Count - 1].name : null;
    }

    public int Count
    {
        get { return mStack.Count; }
    }

    /// <summary>The modes on the stack, bottom first.</summary>
    public IEnumerable<QualeniaInputMode> Modes
    {
        get { foreach (Entry e in mStack) if (e.mode != null) yield return e.mode; }
    }

    private void Activate(Entry e, bool resume)
    {
        if (e.mode != null)
        {
            if (resume) e.mode.OnResume(); else e.mode.OnPush();
        }
        else
        {
            e.active = e.activate();
        }
    }

    private void Deactivate(Entry e, bool pop)
    {
        if (e.mode != null)
        {
            if (pop) e.mode.OnPop(); else e.mode.OnSuspend();
        }
        else if (e.active != null)
        {
            e.active.Dispose();
            e.active = null;
        }
    }

    private void Push(Entry e)
    {
        if (mStack.Count > 0)
        {
            Deactivate(mStack[mStack.Count - 1], false);
        }
        mStack.Add(e);
        Activate(e, false);
    }

    public void Push(QualeniaInputMode mode)
    {
        mode.manager = this;
        Push(new Entry { mode = mode, name = mode.name });
    }

    public void Push(Func<IDisposable> activate, string name)
    {
        Push(new Entry { activate = activate, name = name });
    }

    public void Pop()
    {
        if (mStack.Count == 0)
        {
            return;
        }
        Entry top = mStack[mStack.Count - 1];
        mStack.RemoveAt(mStack.Count - 1);
        Deactivate(top, true);
        if (mStack.Count > 0)
        {
            Activate(mStack[mStack.Count - 1], true);
        }
    }

    /// <summary>
    /// Changes the stack below the modes pushed since it held the given count: those stay on top.
    /// </summary>
    public void Beneath(int count, Action change)
    {
        int keep = Math.Max(0, mStack.Count - count);
        List<Entry> above = mStack.GetRange(mStack.Count - keep, keep);
        mStack.RemoveRange(mStack.Count - keep, keep);
        change();
        if (keep > 0)
        {
            if (mStack.Count > 0) Deactivate(mStack[mStack.Count - 1], false);
            mStack.AddRange(above);
        }
    }

    /// <summary>
    /// The mode becomes the only one.
    /// </summary>
    public void Set(QualeniaInputMode mode)
    {
        while (mStack.Count > 0)
        {
            Entry top = mStack[mStack.Count - 1];
            mStack.RemoveAt(mStack.Count - 1);
            Deactivate(top, true);
        }
        Push(mode);
    }
}
