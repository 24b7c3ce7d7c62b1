using System;
using UnityEngine;

/// <summary>
/// The state of one request: not started, running, done (good or failed) or canceled.
/// IsGood means the server answered with a 2xx status; Text is the body either way.
/// </summary>
public class WwwRun
{
    public WwwRequest Request;

    private WWW mWww;
    private bool mDone;
    private bool mCanceled;
    private string mError;
    private string mText;

    public WwwRun(WwwRequest request)
    {
        Request = request;
    }

    public bool IsStarted
    {
        get { return mWww != null || mDone; }
    }

    public bool IsDone
    {
        get { return mDone; }
    }

    public bool IsCanceled
    {
        get { return mCanceled; }
    }

    public bool IsGood
    {
        get { return mDone && !mCanceled && mError == null; }
    }

    /// <summary>
    /// Null while good; else the transport or status error, e.g. "404 Not Found".
    /// </summary>
    public string Error
    {
        get { return mError; }
    }

    public string Text
    {
        get { return mText; }
    }

    /// <summary>
    /// The body when there is one (a server's error text), else the error.
    /// </summary>
    public string TextOrError
    {
        get { return !string.IsNullOrEmpty(mText) ? mText : mError; }
    }

    public void Begin()
    {
        if (IsStarted)
        {
            return;
        }
        if (Request == null || string.IsNullOrEmpty(Request.url) || !Uri.IsWellFormedUriString(Request.url, UriKind.Absolute))
        {
            Fail("No server address (" + (Request != null ? Request.url : "no request") + ")");
            return;
        }
        mWww = new WWW(Request.url, Request.postData, Request.headers);
    }

    /// <summary>
    /// True once the run is over; takes the answer when the request has finished.
    /// </summary>
    public bool Poll()
    {
        if (mDone || mCanceled)
        {
            return true;
        }
        if (mWww == null || !mWww.isDone)
        {
            return false;
        }
        mText = mWww.text;
        mError = mWww.error;
        mDone = true;
        return true;
    }

    public void Fail(string error)
    {
        if (mWww != null)
        {
            mWww.Dispose();
        }
        mError = error;
        mDone = true;
    }

    public void Cancel()
    {
        if (mWww != null && !mDone)
        {
            mWww.Dispose();
        }
        mCanceled = true;
        mDone = true;
        if (mError == null)
        {
            mError = "Cancelled";
        }
    }

    /// <summary>
    /// An error as a person should read it: the text of a server "EX ..." answer, or a status
    /// line without its number.
    /// </summary>
    public static string StripError(string error)
    {
        if (string.IsNullOrEmpty(error))
        {
            return "Unknown network error";
        }
        string e = error.Trim();
        if (e.StartsWith("EX ", StringComparison.OrdinalIgnoreCase))
        {
            return e.Substring(3).Trim();
        }
        if (e.Length > 4 && char.IsDigit(e[0]) && char.IsDigit(e[1]) && char.IsDigit(e[2]) && e[3] == ' ')
        {
            return e.Substring(4).Trim();
        }
        return e;
    }
}
