using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.belvaro;

/// <summary>
/// One server call: its path (wired by the scene, e.g. "/listactivity") under the settings' base
/// URL. Generate makes a request: a Dictionary of arguments goes as the query string (GET), a
/// byte[] (WWWForm.data) as a form POST; extra headers go as headers. RunWww sends it and fills
/// the run; a run that is already done is not sent again.
/// </summary>
public class WwwCall : MonoBehaviour
{
    public string path;
    public WwwCallSettings settings;

    /// <summary>
    /// Seconds a request may take before the run fails with a timeout.
    /// </summary>
    public float timeout = 30.0f;

    public WwwCallSettings Settings
    {
        get { return settings != null ? settings : WwwCallSettings.GetDefault(); }
    }

    public string Url
    {
        get
        {
            string root = Settings.GetServerUrl() ?? string.Empty;
            string p = path ?? string.Empty;
            if (root.EndsWith("/") && p.StartsWith("/"))
            {
                return root + p.Substring(1);
            }
            if (root.Length > 0 && p.Length > 0 && !root.EndsWith("/") && !p.StartsWith("/"))
            {
                return root + "/" + p;
            }
            return root + p;
        }
    }

    /// <summary>
    /// args: null, a Dictionary&lt;string,string&gt; of query arguments, or the bytes of a form.
    /// </summary>
    public WwwRequest Generate(object args = null, Dictionary<string, string> extra = null)
    {
        var req = new WwwRequest();
        req.call = this;
        req.url = Url;

        var query = args as IDictionary<string, string>;
        if (query != null && query.Count > 0)
        {
            string q = string.Join("&", query.Select(kv => Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value ?? string.Empty)).ToArray());
            req.url += (req.url.Contains("?") ? "&" : "?") + q;
        }

        var body = args as byte[];
        if (body != null)
        {
            req.postData = body;
            req.headers["Content-Type"] = "application/x-www-form-urlencoded";
        }
        else if (args != null && query == null)
        {
            throw new ArgumentException("WwwCall.Generate: arguments must be a Dictionary<string,string> or form bytes");
        }

        if (extra != null)
        {
            foreach (var kv in extra)
            {
                req.headers[kv.Key] = kv.Value;
            }
        }

        Settings.PreCall(this, req.headers, req.url);
        return req;
    }

    public IEnumerator RunWww(WwwRun run)
    {
        if (run == null)
        {
            yield break;
        }
        if (run.IsDone)
        {
            yield break;
        }
        if (!run.IsStarted)
        {
            QualeniaLogger.Log("[WwwCall] " + run.Request);
            run.Begin();
        }

        float start = Time.realtimeSinceStartup;
        while (!run.Poll())
        {
            if (run.IsCanceled)
            {
                yield break;
            }
            if (timeout > 0 && Time.realtimeSinceStartup - start > timeout)
            {
                run.Fail("Timed out");
                break;
            }
            yield return null;
        }

        if (!run.IsGood)
        {
            QualeniaLogger.LogWarning("[WwwCall] " + run.Request + " failed: " + run.TextOrError);
        }
    }
}
