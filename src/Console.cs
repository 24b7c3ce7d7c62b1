/*
 * An in-game log window toggled by the backquote key. It lists the shared ConsoleLogEntries, can
 * collapse repeats, and copies the log to the clipboard. Its input line goes to the OnInput
 * handler, and the last input is kept in PlayerPrefs under "Console.lastInput" for recall with the
 * Last button or the up arrow.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public struct ConsoleMessage {
    public readonly string message;
    public readonly string stackTrace;
    public readonly LogType type;

    public ConsoleMessage(string message,string stackTrace,LogType type) {
        this.message = message;
        this.stackTrace = stackTrace;
        this.type = type;
    }

    /// <summary>
    /// The stack trace is appended only for errors and exceptions that have one, so warnings and
    /// plain logs show only their text.
    /// </summary>
    public string FullMessage { 
        get {
            if (stackTrace != null && (type == LogType.Error || type == LogType.Exception)) {
                return message + " " + stackTrace;
            } else {
                return message;
            }
        }
    }
}

public class Console : MonoBehaviour {
    public static readonly Version version = new Version(1, 0);

    private const int margin = 20;

    private UnityEngine.Vector2 mScrollPos;
    private string mInputText = string.Empty;
    private bool mShowWindow;

    public KeyCode toggleKey = KeyCode.BackQuote;

    public static Console Find() {
        return GameObject.FindObjectOfType<Console>();
    }
    public static void SetHandler(ConsoleInputHandler h) {
        Console con = Console.Find();
        if (con != null) {
            con.OnInput = h;
        }
    }

    void Start() {
        ConsoleLogEntries.Instance.Init();
        mInputText = PlayerPrefs.GetString("Console.lastInput",string.Empty);
    }

    private void Update() {
        if (Input.GetKeyDown(toggleKey)) {
            ToggleShow();
        }
    }

    private void ToggleShow() {
        mShowWindow = !mShowWindow;
        if (mShowWindow) {
            // Setting the scroll far past the end makes the view open at the newest entry.
            mScrollPos.y = float.MaxValue;
        }
    }

    private void OnGUI() {
        if (mShowWindow) {
            GUI.Window(0, new Rect(margin, margin, Screen.width - margin * 2, Screen.height - margin * 2), ConsoleWindow, "Console");
        }
    }

    /// <summary>
    /// Saving, invoking and closing happen only when a handler is set; the text is cleared either
    /// way.
    /// </summary>
    void HandleInput() {
        Debug.Log("Input=" + mInputText);
        if (OnInput != null) {
            PlayerPrefs.SetString("Console.lastInput",mInputText);
			PlayerPrefs.Save();
            OnInput.OnConsoleEvent.Invoke(mInputText);
            ToggleShow();
        }
        mInputText = string.Empty;
    }

    private GUIContent clearLabel = new GUIContent("Clear", "Clear the contents of the console.");

    private GUIContent collapseLabel = new GUIContent("Collapse", "Hide repeated messages.");

    private bool collapse;

    private void ConsoleWindow(int windowID) {
        // Return and up arrow are handled before any layout call and return early, so that event
        // draws no controls.
        if (Event.current.type == EventType.KeyDown && Event.current.isKey && Event.current.keyCode == KeyCode.Return) {
            HandleInput();
            return;
        }
        if (Event.current.type == EventType.KeyDown &&
            Event.current.isKey &&
            Event.current.keyCode == KeyCode.UpArrow) {
            mInputText = PlayerPrefs.GetString("Console.lastInput",string.Empty);
            return;
        }
        mScrollPos = GUILayout.BeginScrollView(mScrollPos);

        List<ConsoleMessage> entries = ConsoleLogEntries.Instance.entries;
        for (int i = 0; i < entries.Count; i++) {
            ConsoleMessage entry = entries[i];
            // Only an entry identical to the one just before it is skipped, so messages A, A, B, A
            // show as A, B, A.
            if (collapse) {
                if (i > 0) {
                    if (entry.message == entries[i-1].message) {
                        continue;
                    }
                }
            }
            switch (entry.type) {
                case LogType.Error: 
                case LogType.Exception:
					GUI.contentColor = Color.red;
					GUILayout.Label(entry.FullMessage);
                    break;
                case LogType.Warning:
					GUI.contentColor = Color.yellow;
					GUILayout.Label(entry.message);
                    break;
                default:
					GUI.contentColor = Color.white;
					GUILayout.Label(entry.message);
                    break;
            }
        }

        // Resets the tint so the controls below are not drawn in the last entry's colour.
        GUI.contentColor = Color.white;
        GUILayout.EndScrollView();

        GUILayout.BeginHorizontal();

        mInputText = GUILayout.TextField(mInputText); 
        if (GUILayout.Button("Enter")) {
            HandleInput();
            return;
        }
        if (GUILayout.Button("Last")) {
            mInputText = PlayerPrefs.GetString("Console.lastInput",string.Empty);
        }
        if (GUILayout.Button("Copy")) {
            string s = string.Empty;
            Debug.Log("Copied to clipboard");
            // Copies every entry with stack traces, ignoring the collapse setting, then closes the
            // window.
            foreach (ConsoleMessage e in ConsoleLogEntries.Instance.entries) {
                s += e.FullMessage + "\n";
            }
            TextEditor te = new TextEditor();
            te.content = new GUIContent(s);
            te.SelectAll();
            te.Copy();
            this.ToggleShow();
        }

        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();

        if (GUILayout.Button(clearLabel)) {
            // Empties the shared list, so the log entries are gone for every reader, not just this
            // view.
            entries.Clear();
        }

        collapse = GUILayout.Toggle(collapse, collapseLabel, GUILayout.ExpandWidth(false));
        GUILayout.EndHorizontal();

        // Only the top 20-pixel strip of the window works as a drag handle.
        GUI.DragWindow(new Rect(0, 0, 10000, 20));
    }

    public ConsoleInputHandler OnInput;
}
