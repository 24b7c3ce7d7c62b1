/*
 * Keeps a client websocket connected on a thread-pool task and hands received text messages to the
 * main thread through a thread-safe queue. The constructor starts the loop at once. Run connects
 * and lets ReceiveLoop drain messages until the socket closes or fails, then waits and connects
 * again. The main thread polls TryReceive, and Close cancels the shared token, which ends a
 * connect, a receive or a delay alike.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace com.belvaro.rtnetwork
{
    /// <summary>
    /// A websocket that stays connected: it runs in the background, queues each text message it
    /// receives (TryReceive hands them over on the main thread), and reconnects after a drop,
    /// waiting min(n*n, 60) seconds before the n-th retry.
    /// </summary>
    public class SrWebSocket
    {
        private static QualeniaLog mLog = QualeniaLogger.GetLog("SrWebSocket");

        public readonly string Url;
        private readonly ConcurrentQueue<string> mReceived = new ConcurrentQueue<string>();
        private readonly CancellationTokenSource mCancel = new CancellationTokenSource();
        /// <summary>
        /// The flag is volatile because the background task writes it while other threads read it
        /// through IsConnected.
        /// </summary>
        private volatile bool mConnected;

        public SrWebSocket(string url)
        {
            Url = url;
            Task.Run(Run);
        }

        public bool IsConnected
        {
            get { return mConnected; }
        }

        public bool TryReceive(out string message)
        {
            return mReceived.TryDequeue(out message);
        }

        public void Close()
        {
            mCancel.Cancel();
        }

        private async Task Run()
        {
            int failures = 0;
            while (!mCancel.IsCancellationRequested)
            {
                try
                {
                    using (var ws = new ClientWebSocket())
                    {
                        await ws.ConnectAsync(new Uri(Url), mCancel.Token).ConfigureAwait(false);
                        mConnected = true;
                        // A successful connect resets the backoff, so the first retry after a drop
                        // waits only 1 second.
                        failures = 0;
                        mLog.Log("connected " + Url);
                        await ReceiveLoop(ws).ConfigureAwait(false);
                    }
                }
                catch (OperationCanceledException)
                {
                    // Cancellation from Close ends the loop without another attempt.
                    break;
                }
                catch (Exception e)
                {
                    mLog.Log("websocket " + Url + ": " + e.Message);
                }
                mConnected = false;
                // A drop that happens after Close was called ends the loop instead of scheduling a
                // retry.
                if (mCancel.IsCancellationRequested)
                {
                    break;
                }
                failures++;
                try
                {
                    // For example, failures 1, 2 and 3 wait 1, 4 and 9 seconds; 7 waits 49, and
                    // from the 8th on the wait stays at 60, since 8*8 is 64.
                    await Task.Delay(TimeSpan.FromSeconds(Math.Min(failures * failures, 60)), mCancel.Token).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
            }
            mConnected = false;
        }

        private async Task ReceiveLoop(ClientWebSocket ws)
        {
            // Messages longer than 8192 bytes arrive in several chunks, and the do-while gathers
            // them into the stream until EndOfMessage.
            var buffer = new byte[8192];
            while (ws.State == WebSocketState.Open && !mCancel.IsCancellationRequested)
            {
                using (var ms = new MemoryStream())
                {
                    WebSocketReceiveResult r;
                    do
                    {
                        r = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), mCancel.Token).ConfigureAwait(false);
                        if (r.MessageType == WebSocketMessageType.Close)
                        {
                            // On a close frame Run disposes the socket and reconnects after the
                            // delay, with failures counted from 1 again.
                            return;
                        }
                        ms.Write(buffer, 0, r.Count);
                    }
                    while (!r.EndOfMessage);

                    // Binary messages are read in full but dropped; only text is queued.
                    if (r.MessageType == WebSocketMessageType.Text)
                    {
                        mReceived.Enqueue(Encoding.UTF8.GetString(ms.ToArray()));
                    }
                }
            }
        }
    }
}
