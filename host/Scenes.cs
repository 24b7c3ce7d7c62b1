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
        Resources.RegisterPrefab("prefabs/SMFadeTransition", () => Blank("SMFadeTransition", typeof(SMTransition)));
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
            bool widget = typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract
                && f.FieldType.Assembly == typeof(GameObject).Assembly;
            if ((!widget && f.FieldType != typeof(GameObject)) || f.GetValue(screen) as UnityEngine.Object != null) continue;
            GameObject child = new GameObject(f.Name);
            child.transform.SetParent(root.transform);
            f.SetValue(screen, widget ? child.AddComponent(f.FieldType) : (object)child);
        }
        return root;
    }
}
