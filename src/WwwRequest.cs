using System.Collections.Generic;

/// <summary>
/// One request made by WwwCall.Generate: the full URL, the body (null for a GET) and the headers.
/// </summary>
public class WwwRequest
{
    public WwwCall call;
    public string url;
    public byte[] postData;
    public Dictionary<string, string> headers = new Dictionary<string, string>();

    public bool IsPost
    {
        get { return postData != null; }
    }

    public override string ToString()
    {
        return (IsPost ? "POST " : "GET ") + url;
    }
}
