using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A coroutine that can be called off. Start cancels the previous run it is given and starts body
/// on host; the body gets its own handle and may check IsCancelled. Cancel stops it at once.
/// </summary>
public class CancellableCoroutine
{
    private MonoBehaviour mHost;
    private Coroutine mCoroutine;
    private bool mCancelled;
    private bool mDone;

    public bool IsCancelled
    {
        get { return mCancelled; }
    }

    public bool IsDone
    {
        get { return mDone; }
    }

    public static CancellableCoroutine Start(CancellableCoroutine previous, MonoBehaviour host, Func<CancellableCoroutine, IEnumerator> body)
    {
        Cancel(previous);
        CancellableCoroutine c = new CancellableCoroutine();
        c.mHost = host;
        c.mCoroutine = host.StartCoroutine(c.Run(body(c)));
        return c;
    }

    /// <summary>Cancels c (if any) and returns null, for "routine = Cancel(routine)".</summary>
    public static CancellableCoroutine Cancel(CancellableCoroutine c)
    {
        if (c != null)
        {
            c.Cancel();
        }
        return null;
    }

    public void Cancel()
    {
        if (mCancelled || mDone)
        {
            mCancelled = true;
            return;
        }
        mCancelled = true;
        if (mHost != null && mCoroutine != null)
        {
            mHost.StopCoroutine(mCoroutine);
        }
    }

    private IEnumerator Run(IEnumerator body)
    {
        while (!mCancelled && body.MoveNext())
        {
            yield return body.Current;
        }
        mDone = true;
    }
}
