using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The scene builders: what the engine's scene files would hold. A screen that needs nothing
/// special gets the generic scene: its component (found by the scene name) and a blank widget for
/// each widget field it leaves empty.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        EngineLoop.SceneFallback = GenericScene;
        BoardScene.Register();
        ShellScenes.Register();
        StoreScenes.Register();
        OnlineScenes.Register();
        Resources.RegisterPrefab("prefabs/SMFadeTransition", () => Blank("SMFadeTransition", typeof(SMTransition)));
    }

    /// <summary>
    /// The objects that live across scenes (made by the first scene of a run).
    /// </summary>
    public static void Globals()
    {
        if (OnlineInfoManager.Instance != null)
        {
            return;
        }
        GameObject globals = new GameObject("Globals");
        UnityEngine.Object.DontDestroyOnLoad(globals);
        OnlineInfoManager online = globals.AddComponent<OnlineInfoManager>();
        online.awardAvatarsCall = globals.AddComponent<WwwCall>();
        online.awardAvatarsCall.path = "/awardavatars";
        globals.AddComponent<com.belvaro.SoundEffectsController>();
    }

    /// <summary>
    /// An expansion chooser: a toggle button for each expansion with a server name.
    /// </summary>
    public static SelectedExpansionsScriptUI Expansions(GameObject parent, string prefPrefix, bool displayOnly = false)
    {
        GameObject button = new GameObject("ExpansionButton");
        ExpansionToggleButtonUI toggle = button.AddComponent<ExpansionToggleButtonUI>();
        toggle.button = button.AddComponent<UnityEngine.UI.Button>();
        toggle.label = new GameObject("Label").AddComponent<TMPro.TextMeshProUGUI>();
        toggle.label.transform.SetParent(button.transform);
        toggle.lockIcon = new GameObject("Lock");
        toggle.lockIcon.transform.SetParent(button.transform);
        GameObject go = new GameObject("Expansions");
        go.transform.SetParent(parent.transform);
        go.SetActive(false);
        SelectedExpansionsScriptUI exp = go.AddComponent<SelectedExpansionsScriptUI>();
        exp.prefPrefix = prefPrefix;
        exp.displayOnly = exp.allowLockedAndActive = displayOnly;
        exp.buttonPrefab = EngineLoop.MarkPrefab(button);
        exp.buttonInfo = StarRealmsExpansionNames.ServerNames.Keys
            .Select(e => new ExpansionButtonInfo { expansion = e, lockType = LockOf(e) }).ToArray();
        GameObject either = new GameObject("EitherMode");
        either.transform.SetParent(go.transform);
        exp.toggleWithMultiStates = either.AddComponent<ToggleWithMultiStates>();
        go.SetActive(true);
        return exp;
    }

    // The package an expansion needs: the core set is free, Colony Wars is its own package, the rest come with the main package.
    public static PackageNames LockOf(StarRealmsExpansion e)
    {
        return e == StarRealmsExpansion.CoreSet ? PackageNames.None : e == StarRealmsExpansion.ColonyWars ? PackageNames.ColonyWars : PackageNames.MainPackage;
    }

    public static Type ScreenType(string scene)
    {
        return typeof(StartGameScript).Assembly.GetTypes()
            .FirstOrDefault(t => t.Name == scene && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract);
    }

    private static Action GenericScene(string scene)
    {
        Type type = ScreenType(scene);
        if (type == null) return null;
        return () => Blank(scene, type);
    }

    /// <summary>A root object holding the component, with a child widget for each empty widget field.</summary>
    public static GameObject Blank(string name, Type type)
    {
        GameObject root = new GameObject(name);
        Component screen = root.AddComponent(type);
        foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.GetValue(screen) != null) continue;
            bool engine = f.FieldType.Assembly == typeof(GameObject).Assembly && !f.FieldType.IsAbstract;
            bool widget = engine && typeof(Component).IsAssignableFrom(f.FieldType);
            // As the engine's serialization does: a blank asset, an empty array, a serializable class's defaults.
            if (engine && typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) && !widget && f.FieldType != typeof(GameObject))
                f.SetValue(screen, Activator.CreateInstance(f.FieldType));
            else if (f.FieldType.IsArray)
                f.SetValue(screen, Array.CreateInstance(f.FieldType.GetElementType(), 0));
            else if (f.FieldType.IsClass && f.FieldType.IsSerializable && f.FieldType.GetConstructor(Type.EmptyTypes) != null
                && f.FieldType != typeof(string) && !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                f.SetValue(screen, Activator.CreateInstance(f.FieldType));
            if (!widget && f.FieldType != typeof(GameObject)) continue;
            GameObject child = new GameObject(f.Name);
            child.transform.SetParent(root.transform);
            f.SetValue(screen, widget ? child.AddComponent(f.FieldType) : (object)child);
        }
        return root;
    }
}
