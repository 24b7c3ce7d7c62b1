using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace com.belvaro.rtnetwork
{
    /// <summary>
    /// Sends a game's moves to the server one at a time, in order, through sendMoveCall (a form
    /// POST: gameid, moveorder, rowversion, movedata, log). The answer {"result":"ok",
    /// "rowversion":R} confirms a move and gives the row version for the next one; a failed
    /// request is retried (waiting min(n*n, 30) seconds) up to maxRetries times; an "err" answer,
    /// or running out of retries, stops sending and reports a fatal error. WaitForAllSent lets
    /// what must wait for the server's confirmation (newly drawn cards) wait for it.
    /// </summary>
    public class SrNetworkManager : MonoBehaviour
    {
        private static QualeniaLog mLog = QualeniaLogger.GetLog("SrNetworkManager");

        public WwwCall sendMoveCall;
        public int maxRetries = 5;

        public int gameId = -1;
        public string rowVersion;
        public int lastMoveOrder;

        /// <summary>
        /// Called once when a move cannot be sent, with the reason.
        /// </summary>
        public Action<string> onFatalError;

        private readonly Queue<PendingMove> mQueue = new Queue<PendingMove>();
        private bool mSending;
        private string mFatalError;

        private class PendingMove
        {
            public int moveorder;
            public string movedata;
            public string log;
        }

        public void Setup(int gameId, string rowVersion, int lastMoveOrder)
        {
            this.gameId = gameId;
            this.rowVersion = rowVersion;
            this.lastMoveOrder = lastMoveOrder;
            mQueue.Clear();
            mFatalError = null;
        }

        public bool AllSent
        {
            get { return mQueue.Count == 0 && !mSending; }
        }

        /// <summary>
        /// A move played here: the next move order. It goes out after the ones before it.
        /// </summary>
        public void SendMove(GameMove move, SrSendLogData log)
        {
            lastMoveOrder++;
            mQueue.Enqueue(new PendingMove
            {
                moveorder = lastMoveOrder,
                movedata = new GameMoveJsonSerializer().Serialize(move),
                log = JsonConvert.SerializeObject(log)
            });
            if (!mSending && mFatalError == null)
            {
                mSending = true;
                StartCoroutine(SendQueue());
            }
        }

        /// <summary>
        /// A move the other player made (from the websocket): keeps the order and row version.
        /// </summary>
        public void NoteRemoteMove(int moveorder, string rowversion)
        {
            if (moveorder > lastMoveOrder)
            {
                lastMoveOrder = moveorder;
            }
            if (!string.IsNullOrEmpty(rowversion))
            {
                rowVersion = rowversion;
            }
        }

        public IEnumerator WaitForAllSent()
        {
            while (!AllSent && mFatalError == null)
            {
                yield return null;
            }
        }

        IEnumerator SendQueue()
        {
            int failures = 0;
            while (mQueue.Count > 0 && mFatalError == null)
            {
                PendingMove m = mQueue.Peek();
                var form = new WWWForm();
                form.AddField("gameid", gameId);
                form.AddField("moveorder", m.moveorder);
                form.AddField("rowversion", rowVersion ?? string.Empty);
                form.AddField("movedata", m.movedata);
                form.AddField("log", m.log);

                var run = new WwwRun(sendMoveCall.Generate(form.data));
                yield return sendMoveCall.RunWww(run);

                if (run.IsGood)
                {
                    JObject answer = null;
                    try
                    {
                        answer = JObject.Parse(run.Text);
                    }
                    catch (Exception)
                    {
                    }
                    string result = answer != null && answer["result"] != null ? answer["result"].ToString().ToLower() : null;
                    if (result == "ok")
                    {
                        mQueue.Dequeue();
                        failures = 0;
                        if (answer["rowversion"] != null && answer["rowversion"].Type != JTokenType.Null)
                        {
                            rowVersion = answer["rowversion"].ToString();
                        }
                        mLog.Log("sent move " + m.moveorder + " of game " + gameId);
                        continue;
                    }
                    Fail(answer != null && answer["message"] != null ? answer["message"].ToString() : "Unexpected server answer: " + run.Text);
                    break;
                }

                failures++;
                if (failures > maxRetries)
                {
                    Fail(WwwRun.StripError(run.TextOrError));
                    break;
                }
                mLog.LogWarning("move " + m.moveorder + " not sent (" + run.TextOrError + "), retry " + failures);
                yield return new WaitForSeconds(Mathf.Min(failures * failures, 30));
            }
            mSending = false;
        }

        void Fail(string reason)
        {
            mFatalError = reason;
            mLog.LogError("cannot send moves of game " + gameId + ": " + reason);
            mQueue.Clear();
            if (onFatalError != null)
            {
                onFatalError(reason);
            }
        }
    }
}
