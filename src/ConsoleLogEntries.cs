using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The log the console window shows: after Init, every message the engine logs is kept (at most
/// maxEntries, oldest dropped first).
/// </summary>
public class ConsoleLogEntries
{
    private static ConsoleLogEntries mInstance;

    public List<ConsoleMessage> entries = new List<ConsoleMessage>();
    public int maxEntries = 500;

    private bool mListening;

    public static ConsoleLogEntries Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new ConsoleLogEntries();
            }
            return mInstance;
        }
    }

    public void Init()
    {
        if (mListening)
        {
            return;
        }
        mListening = true;
        Application.logMessageReceived += HandleLog;
    }

    private void HandleLog(string message, string stackTrace, LogType type)
    {
        entries.Add(new ConsoleMessage(message, stackTrace, type));
        if (entries.Count > maxEntries)
        {
            entries.RemoveAt(0);
        }
    }
}
