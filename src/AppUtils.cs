/*
 * Static Unity helpers shared by the app. They run a callback one frame later inside a coroutine,
 * start a fade scene transition, read text assets from Resources, walk a GameObject hierarchy,
 * build a device description string for logging and report fixed platform flags.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using com.belvaro;

public class AppUtils
{
    public delegate void GameObjectCallback(GameObject gobj);
    public delegate void ActionDelegate();

    /// <summary>
    /// Does nothing unless it is started with StartCoroutine; yielding null delays the callback by
    /// one frame.
    /// </summary>
    public static IEnumerator OnNextFrame(ActionDelegate dlg)
    {
        yield return null;
        dlg();
    }

    public static void LoadLevelFade(string level)
    {
        // The transition prefab is only created and told the target screen; the SMTransition
        // component then does the loading.
        GameObject prefab = (GameObject)Resources.Load("prefabs/SMFadeTransition");
        GameObject transition = GameObject.Instantiate(prefab);
        SMTransition trans = transition.GetComponent<SMTransition>();
        trans.screenId = level;
    }

    public static string LoadTextResource(string file, string ext)
    {
        try {
            // A missing resource gives null here, so reading text throws; the exception is caught,
            // the file is logged and the exception is thrown again.
            TextAsset txt = (TextAsset)Resources.Load(file);
            return txt.text;
        }
        catch (System.Exception ex) {
            QualeniaLogger.Log("Could not found file: " + file);
            throw ex;
        }
    }

    public static void RecurseGameObject(GameObject gobj, GameObjectCallback cb)
    {
        // The walk is post-order, so children are visited before their parent; with A holding B
        // holding C, the callback order is C, B, A.
        for (int i = 0; i < gobj.transform.childCount; i++) {
            RecurseGameObject(gobj.transform.GetChild(i).gameObject, cb);
        }
        cb(gobj);
    }

    public static string DeviceInfo
    {
        get
        {
            return "deviceModel:" + SystemInfo.deviceModel +
                " deviceName:" + SystemInfo.deviceName +
                " graphicsDeviceID:" + SystemInfo.graphicsDeviceID +
                " graphicsDeviceName:" + SystemInfo.graphicsDeviceName +
                " graphicsDeviceVendor:" + SystemInfo.graphicsDeviceVendor +
                " graphicsDeviceVendorID:" + SystemInfo.graphicsDeviceVendorID +
                " graphicsDeviceVersion:" + SystemInfo.graphicsDeviceVersion +
                " operatingSystem:" + SystemInfo.operatingSystem +
                " systemMemorySize:" + SystemInfo.systemMemorySize;
        }
    }

    public static bool IsMobile
    {
        get
        {
            return true;
        }
    }

    public static bool IsAndroid
    {
        get
        {
            return true;
        }
    }

    public static bool IsDesktop
    {
        get
        {
            // Always the opposite of IsMobile.
            return !IsMobile;
        }
    }
}
