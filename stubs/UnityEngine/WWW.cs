// Engine stand-in: WWW and WWWForm over real HTTP (System.Net.Http): GET without post data, POST
// with it (a form's data goes as application/x-www-form-urlencoded). The request runs in the
// background from the moment it is made; the first look at isDone, text, bytes or error waits up
// to a few real seconds for the answer, so that on the simulated clock a quick server answers
// within the frame that first looks, and runs repeat.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient();
        private static readonly TimeSpan FirstLookWait = TimeSpan.FromSeconds(5);
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private readonly Task task;
        private bool looked;
        private readonly int bornFrame = EngineLoop.FrameCount;
        private byte[] mBytes = new byte[0];
        private string mError;

        public WWW(string url) : this(url, null, null) { }

        /// <summary>What WwwCall makes: post data (a form's data) and extra headers, Content-Type among them.</summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            task = Task.Run(() => Send(url, postData, headers));
        }

        private async Task Send(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                using (HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url))
                {
                    string contentType = "application/x-www-form-urlencoded";
                    if (headers != null)
                        foreach (KeyValuePair<string, string> h in headers)
                        {
                            if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                            else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    if (postData != null)
                    {
                        request.Content = new ByteArrayContent(postData);
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token).ConfigureAwait(false))
                    {
                        mBytes = await response.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
                        if (!response.IsSuccessStatusCode) mError = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                mError = e.Message;
            }
        }

        private bool Done()
        {
            // As in the engine, a request is never done in the frame that made it.
            if (EngineLoop.FrameCount == bornFrame) return false;
            if (!looked)
            {
                looked = true;
                task.Wait(FirstLookWait);
            }
            return task.IsCompleted;
        }

        public bool isDone { get { return Done(); } }
        public override bool keepWaiting { get { return !Done(); } }

        /// <summary>Null on success, else e.g. "404 Not Found" or what went wrong.</summary>
        public string error { get { return Done() ? mError : null; } }
        public byte[] bytes { get { return Done() ? mBytes : new byte[0]; } }
        public string text { get { return Done() ? Encoding.UTF8.GetString(mBytes).TrimStart('\uFEFF') : ""; } }

        public void Dispose() { cancel.Cancel(); }
    }

    public class WWWForm
    {
        private readonly List<string> fields = new List<string>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? ""));
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }

        /// <summary>The fields, url-encoded.</summary>
        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
    }
}
