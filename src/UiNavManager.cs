using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using com.belvaro;

/// <summary>
/// The screen stack of the menus. A screen is a scene: pushing a screen loads its scene in place
/// of the current one, popping loads the screen below again (it starts afresh). The screen the
/// stack starts from (the menu root, or whatever scene first used the manager) is not counted, so
/// ScreensInStack is 0 there. One instance lives across scene loads; every screen reaches it
/// through its NavManagerBridge or UiScreen.
/// </summary>
public class UiNavManager : MonoBehaviour
{
    private static UiNavManager mInstance;

    /// <summary>The screen under the stack; empty until the first push, which takes the scene it is called from.</summary>
    public string rootScreen;
    /// <summary>The pushed screens, bottom first.</summary>
    public List<string> screens = new List<string>();

    private bool mLocked;
    private int mTransition;

    public static UiNavManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject go = new GameObject("UiNavManager");
                mInstance = go.AddComponent<UiNavManager>();
            }
            return mInstance;
        }
    }

    void Awake()
    {
        if (mInstance != null && mInstance != this)
        {
            Destroy(gameObject);
            return;
        }
        mInstance = this;
        DontDestroyOnLoad(gameObject);
    }

    public int ScreensInStack
    {
        get { return screens.Count; }
    }

    /// <summary>The screen now shown: the top of the stack, else the root.</summary>
    public string CurrentScreen
    {
        get { return screens.Count > 0 ? screens[screens.Count - 1] : rootScreen; }
    }

    /// <summary>True while a screen change is under way (from the request until the new scene is in).</summary>
    public bool IsLocked()
    {
        return mLocked;
    }

    public void PushScreen(string screen)
    {
        TakeRoot();
        screens.Add(screen);
        QualeniaLogger.Log("[UiNavManager] PushScreen " + screen + " stack=" + ScreensInStack);
        Go(screen);
    }

    /// <summary>Pops count screens (at most down to the root) and shows the one below.</summary>
    public void PopScreen(int count = 1)
    {
        TakeRoot();
        if (screens.Count == 0)
        {
            QualeniaLogger.LogWarning("[UiNavManager] PopScreen at the root screen " + rootScreen + ": nothing to pop");
            return;
        }
        Remove(count);
        QualeniaLogger.Log("[UiNavManager] PopScreen " + count + " -> " + CurrentScreen + " stack=" + ScreensInStack);
        Go(CurrentScreen);
    }

    /// <summary>
    /// Pops popCount screens and pushes screen, as one change: only the new screen loads.
    /// The callers hand screens their arguments through InitArgs; args is accepted as they pass it.
    /// </summary>
    public void PopAndPushScreen(string screen, Hashtable args, int popCount)
    {
        TakeRoot();
        Remove(popCount);
        screens.Add(screen);
        QualeniaLogger.Log("[UiNavManager] PopAndPushScreen " + screen + " pop=" + popCount + " stack=" + ScreensInStack);
        Go(screen);
    }

    private void TakeRoot()
    {
        if (string.IsNullOrEmpty(rootScreen))
        {
            rootScreen = SceneManager.GetActiveScene().name;
        }
    }

    private void Remove(int count)
    {
        for (int i = 0; i < count && screens.Count > 0; i++)
        {
            screens.RemoveAt(screens.Count - 1);
        }
    }

    private void Go(string screen)
    {
        mLocked = true;
        SceneManager.LoadScene(screen);
        StartCoroutine(EndTransition(++mTransition));
    }

    // The engine loads a requested scene at the end of the frame; the next frame runs in it.
    private IEnumerator EndTransition(int transition)
    {
        yield return null;
        if (transition == mTransition)
        {
            mLocked = false;
        }
    }
}
