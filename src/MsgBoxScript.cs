using System;
using UnityEngine;

/// <summary>
/// The modal OK box: Show puts up a message over the screen; while it is up the GuiElements take
/// no input; OK closes it and runs onOk. A new Show replaces a box that is up.
/// </summary>
public class MsgBoxScript : MonoBehaviour
{
    public string message = string.Empty;
    public string okText = "OK";
    public Action onOk;
    public Rect location = new Rect(0.2f, 0.3f, 0.6f, 0.4f);

    public static MsgBoxScript Current
    {
        get { return FindObjectOfType<MsgBoxScript>(); }
    }

    public static bool IsShowing
    {
        get { return Current != null; }
    }

    public static void Show(string message)
    {
        Show(message, null);
    }

    public static void Show(string message, Action onOk)
    {
        MsgBoxScript box = Current;
        if (box == null)
        {
            box = new GameObject("MsgBox").AddComponent<MsgBoxScript>();
        }
        box.message = message;
        box.onOk = onOk;
        com.belvaro.QualeniaLogger.Log("[MsgBox] " + message);
    }

    public void Ok()
    {
        Action ok = onOk;
        onOk = null;
        Destroy(gameObject);
        if (ok != null)
        {
            ok();
        }
    }

    void OnGUI()
    {
        GUI.depth = -100;
        Rect r = new Rect(location.x * Screen.width, location.y * Screen.height, location.width * Screen.width, location.height * Screen.height);
        GUI.Label(r, message, GUI.skin.box);
        if (GUI.Button(new Rect(r.x + r.width / 2f - 50f, r.yMax - 50f, 100f, 40f), okText))
        {
            Ok();
        }
    }
}
