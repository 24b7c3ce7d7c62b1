/*
 * Starts the host from the command line and then drives it from standard input, one device command
 * a line. Main registers the scene builders, checks the scene name, runs any @ calls, and queues
 * the field=value pairs in a one-shot SceneBuilt hook that fires once the scene is built. Then it
 * settles the scene for one simulated second and hands each input line to Command. Command turns a
 * verb into simulated input through Find, Click, Gesture, TypeText and Send, then runs Settle more
 * seconds. Look prints the live scene tree that Describe and Shows build.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: `host SCENE [field=value ...]` builds the scene, sets the inspector values, runs the
/// frame loop and reads device commands from standard input, one a line.
/// </summary>
public static class Program
{
    /// <summary>Simulated seconds that pass after each command.</summary>
    public const float Settle = 1f;

    public static int Main(string[] args)
    {
        // With no arguments the host prints usage and exits with code 2, which keeps it apart from
        // the code 1 for a bad scene or argument.
        if (args.Length == 0)
        {
            System.Console.Error.WriteLine("usage: host SCENE [field=value ...]");
            return 2;
        }
        // Registration must come before HasScene, because it installs both the named builders and
        // the generic fallback that the check relies on.
        Scenes.Register();
        string scene = args[0];
        if (!EngineLoop.HasScene(scene))
        {
            System.Console.Error.WriteLine("error: there is no scene named '" + scene + "'");
            return 1;
        }
        // A bad start argument ends the host as an unknown scene does: one line, exit code 1.
        try
        {
            // @Type.Method (or @Type.Method=ARG, a string) calls a static method of the game first (what a menu does before it opens the scene).
            foreach (string call in args.Skip(1).Where(a => a.StartsWith("@"))) Call(call.Substring(1));
            // Split with a limit of 2 keeps any later '=' in the value: "title=a=b" gives key
            // "title" and value "a=b", and a bare "debug" gives the value "". A repeated key makes
            // ToDictionary throw ArgumentException, so the catch below ends the run with code 1.
            Dictionary<string, string> fields = args.Skip(1).Where(a => !a.StartsWith("@")).Select(a => a.Split('=', 2))
                .ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : "");
            // The hook clears itself before it sets anything, so the values go only to the first
            // scene built and not to scenes opened later with `open`.
            EngineLoop.SceneBuilt = name =>
            {
                EngineLoop.SceneBuilt = null;
                foreach (KeyValuePair<string, string> f in fields) SetField(f.Key, f.Value);
            };
            // SetField runs inside this load, so a value that Convert rejects throws
            // ArgumentException here and is reported by the catch below.
            EngineLoop.LoadNow(scene);
        }
        catch (ArgumentException e)
        {
            System.Console.Error.WriteLine("error: " + e.Message);
            return 1;
        }
        // One settle before the first command gives the scene's start-up code simulated time to
        // run.
        EngineLoop.Run(Settle);
        string line;
        // The loop ends on a quit request or at the end of input, whichever comes first.
        while (!EngineLoop.QuitRequested && (line = System.Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with '#' are skipped without an echo.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            // Each command is echoed with "> " so that its output can be matched to it.
            System.Console.WriteLine("> " + line);
            try
            {
                // Command returns false only for `quit`.
                if (!Command(line)) break;
            }
            catch (Exception e)
            {
                // A failing command is reported and the loop goes on. The exception skips the
                // Settle run at the end of Command, so no simulated time passes for it.
                System.Console.WriteLine("error: " + e.Message);
            }
        }
        // The end of input quits the application as `quit` does.
        if (!EngineLoop.QuitRequested) Application.Quit();
        return 0;
    }

    /// <summary>Calls a static method of the game: Type.Method, or Type.Method=ARG with a string.</summary>
    private static void Call(string call)
    {
        // The cross-scene objects are made before the call so the static method can use them.
        // Globals returns at once when OnlineInfoManager.Instance is already set.
        Scenes.Globals();
        string[] ma = call.Split('=', 2);
        // A null argument array invokes the parameterless overload.
        object[] a = ma.Length > 1 ? new object[] { ma[1] } : null;
        // The last dot separates the method, so namespaced types work: "com.belvaro.Foo.Bar" gives
        // type "com.belvaro.Foo" and method "Bar". No dot, or a leading one, leaves the type null
        // and ends in the ArgumentException below.
        int dot = ma[0].LastIndexOf('.');
        Type type = dot > 0 ? typeof(AppUi).Assembly.GetType(ma[0].Substring(0, dot)) : null;
        // Only a public static method that takes exactly no parameters, or exactly one string,
        // matches.
        MethodInfo m = type?.GetMethod(ma[0].Substring(dot + 1), BindingFlags.Public | BindingFlags.Static, a == null ? Type.EmptyTypes : new[] { typeof(string) });
        if (m == null) throw new ArgumentException("there is no static method " + ma[0] + (a == null ? "()" : "(string)"));
        try
        {
            m.Invoke(null, a);
        }
        catch (TargetInvocationException e)
        {
            // The invocation wrapper is dropped so the game's own message is shown, and
            // ArgumentException makes Main exit with code 1.
            throw new ArgumentException(ma[0] + ": " + e.InnerException.Message);
        }
    }

    /// <summary>Runs one device command; false on quit.</summary>
    public static bool Command(string line)
    {
        // Only the first space splits, so the rest keeps its spaces and object names with spaces
        // still work.
        string[] w = line.Split(' ', 2);
        string rest = w.Length > 1 ? w[1] : "";
        switch (w[0])
        {
            case "look":
                System.Console.Write(Look());
                return true;
            case "quit":
                Application.Quit();
                return false;
            case "wait":
                // The seconds are read in invariant culture, so "0.5" works whatever the machine's
                // locale.
                EngineLoop.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                return true;
            case "open":
                EngineLoop.LoadNow(rest);
                break;
            case "key":
                // Key names are matched without regard to case ("space" gives Space). The key is
                // held down for exactly one frame.
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), rest, true);
                Input.PressKey(key);
                EngineLoop.Frame();
                Input.ReleaseKey(key);
                break;
            case "click":
                // A name with no active object is tried as an IMGUI button first. If GUI.Click
                // also fails, Find throws "no active object named".
                if (GameObject.Find(rest) == null && GUI.Click(rest)) break;
                Click(Find(rest));
                break;
            case "doubleclick":
                // Double clicks, right clicks and long presses send raw mouse messages, so Button
                // and Toggle components do not react to them.
                Gesture(Find(rest), "OnMouseDown", "OnMouseUp", "OnMouseDown", "OnMouseUp");
                break;
            case "rightclick":
                Gesture(Find(rest), "OnRightClick");
                break;
            case "longpress":
                Gesture(Find(rest), "OnMouseDown");
                // A long press holds for 0.6 simulated seconds. The object is looked up again
                // afterwards because the wait may have replaced it.
                EngineLoop.Run(0.6f);
                Gesture(Find(rest), "OnMouseUp");
                break;
            case "drag":
                string[] g = rest.Split(' ');
                // The last two words are the offsets and the rest is the name: "drag Card A 10 -5"
                // moves "Card A" by (10, -5).
                GameObject dragged = Find(string.Join(" ", g.Take(g.Length - 2)));
                Gesture(dragged, "OnMouseDown");
                // The pointer moves between down and up, with one frame in between, so the drag
                // code sees the new mousePosition before the release.
                Input.mousePosition += new Vector3(float.Parse(g[g.Length - 2], CultureInfo.InvariantCulture), float.Parse(g[g.Length - 1], CultureInfo.InvariantCulture), 0);
                EngineLoop.Frame();
                Gesture(dragged, "OnMouseUp");
                break;
            case "type":
                // The first word is the object name and the rest is the text: "type Name hello
                // world" puts "hello world" into Name.
                string[] t = rest.Split(' ', 2);
                string text = t.Length > 1 ? t[1] : "";
                if (GameObject.Find(t[0]) == null && GUI.Type(t[0], text)) break;
                TypeText(Find(t[0]), text);
                break;
            case "send":
                string[] s = rest.Split(' ', 3);
                Send(Find(s[0]), s[1], s.Length > 2 ? s[2] : null);
                break;
            default:
                // An unknown verb returns without settling, so no simulated time passes.
                System.Console.WriteLine("error: unknown command " + w[0]);
                return true;
        }
        // Every command that breaks out of the switch is followed by Settle seconds of simulated
        // time.
        EngineLoop.Run(Settle);
        return true;
    }

    private static GameObject Find(string name)
    {
        GameObject go = GameObject.Find(name);
        // GameObject.Find finds only active objects, so an inactive widget counts as missing here.
        if (go == null) throw new ArgumentException("no active object named '" + name + "'");
        return go;
    }

    private static void Click(GameObject go)
    {
        // A Button wins over a Toggle on the same object. A non-interactable one is ignored
        // silently, and the command still settles.
        Button button = go.GetComponent<Button>();
        Toggle toggle = go.GetComponent<Toggle>();
        if (button != null)
        {
            if (button.interactable) button.onClick.Invoke();
        }
        else if (toggle != null)
        {
            // Setting isOn fires the toggle's onValueChanged listeners, as a real click would.
            if (toggle.interactable) toggle.isOn = !toggle.isOn;
        }
        else Gesture(go, "OnMouseDown", "OnMouseUp");
    }

    // A pointer gesture on an object: its mouse messages in one frame (a double click is down, up, down, up).
    // The engine sends none to an object whose collider is disabled: the pointer goes through it.
    private static void Gesture(GameObject go, params string[] messages)
    {
        Collider collider = go.GetComponent<Collider>();
        if (collider != null && !collider.enabled) return;
        foreach (string m in messages) go.SendMessage(m, null, SendMessageOptions.DontRequireReceiver);
    }

    private static void TypeText(GameObject go, string text)
    {
        // A uGUI InputField is preferred when the object has both kinds of field.
        InputField field = go.GetComponent<InputField>();
        TMPro.TMP_InputField tmp = go.GetComponent<TMPro.TMP_InputField>();
        if (field != null) field.text = text;
        else if (tmp != null) tmp.text = text;
        else throw new ArgumentException(go.name + " takes no text");
    }

    /// <summary>What a scene button's UnityEvent does: calls the method on the object's components.</summary>
    private static void Send(GameObject go, string method, string arg)
    {
        bool found = false;
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            // Methods match on name and parameter count alone. On each component the first match
            // is called, and every component that has one is called in turn.
            MethodInfo m = mb.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null) continue;
            found = true;
            // The single argument is converted to the parameter's type, so "3" reaches an int
            // parameter as 3.
            object[] args = arg == null ? null : new[] { Convert(arg, m.GetParameters()[0].ParameterType) };
            // DoNotWrapExceptions lets the game's own exception reach Main's catch with its
            // original message.
            object result = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
            // A returned IEnumerator is started as a coroutine on the same component, as the
            // engine would for a coroutine method.
            if (result is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
        }
        if (!found) throw new ArgumentException(go.name + " has no method " + method);
    }

    /// <summary>Sets an inspector value: the first component in the scene with that public field or property.</summary>
    public static void SetField(string name, string value)
    {
        // The first match wins, in the order of EngineLoop.Objects and then of the components. A
        // field is checked before a property, and a read-only property is passed over so the
        // search continues.
        foreach (GameObject go in EngineLoop.Objects())
            foreach (Component c in go.GetComponents<Component>())
            {
                FieldInfo f = c.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
                PropertyInfo p = f == null ? c.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance) : null;
                if (f != null) { f.SetValue(c, Convert(value, f.FieldType)); return; }
                if (p != null && p.CanWrite) { p.SetValue(c, Convert(value, p.PropertyType)); return; }
            }
        // A name that nothing has is only a warning, and the run goes on.
        System.Console.WriteLine("warning: no component in the scene has a field " + name);
    }

    private static object Convert(string value, Type type)
    {
        // String and object targets take the raw text unchanged.
        if (type == typeof(string) || type == typeof(object)) return value;
        try
        {
            // Enum values are matched without regard to case, so "hard" works as well as "Hard".
            if (type.IsEnum) return Enum.Parse(type, value, true);
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
        catch (SystemException)
        {
            // A failed conversion becomes an ArgumentException. For an enum the message lists the
            // allowed names.
            throw new ArgumentException("'" + value + "' is not a " + type.Name + (type.IsEnum ? " (" + string.Join(", ", Enum.GetNames(type)) + ")" : ""));
        }
    }

    /// <summary>The active scene as a tree: objects, their components and what their widgets show.</summary>
    public static string Look()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("scene " + EngineLoop.ActiveScene + " (time " + Time.time.ToString("F1", CultureInfo.InvariantCulture) + "s)");
        AppUi board = UnityEngine.Object.FindObjectOfType<AppUi>();
        // The board summary appears only when an AppUi with a running game is in the scene.
        if (board != null && board.game != null)
            sb.AppendLine("  board: turn " + board.game.Tracker.Turn + ", " + board.game.CurrentPlayer.name + " to play, input "
                + board.cardSystem.InputManager.PeekName() + (board.game.IsEnded ? ", game over" : ""));
        foreach (GameObject root in EngineLoop.Roots()) Describe(root, 1, sb);
        foreach (string drawn in GUI.Drawn) sb.AppendLine("  gui " + drawn);
        return sb.ToString();
    }

    private static void Describe(GameObject go, int depth, StringBuilder sb)
    {
        // Transform is left out because every object has one.
        Component[] comps = go.GetComponents<Component>().Where(c => !(c is Transform)).ToArray();
        sb.Append(new string(' ', depth * 2)).Append("- ").Append(go.name);
        if (comps.Length > 0) sb.Append(" [").Append(string.Join(", ", comps.Select(c => c.GetType().Name))).Append("]");
        foreach (string shown in comps.Select(Shows).Where(t => t != null)) sb.Append(' ').Append(shown);
        // An inactive object is listed with its components, but its children are not.
        if (!go.activeSelf)
        {
            sb.AppendLine(" (inactive)");
            return;
        }
        sb.AppendLine();
        // A scroller's children are not walked; Shows lists its element names on the scroller's
        // own line instead.
        if (go.GetComponent<QualeniaBaseScroller>() != null) return;
        foreach (Transform child in go.transform) Describe(child.gameObject, depth + 1, sb);
    }

    // What a component shows: the stand-in's widgets tell it themselves, the game's own views are read here.
    private static string Shows(Component c)
    {
        switch (c)
        {
            case IDescribed widget: return widget.Describe();
            // ZoomedCard reads the private mCard field by reflection to name the zoomed card.
            case ZoomCardScript z: return z.IsZoomed ? "zoomed " + ZoomedCard.GetValue(z) + (z.frozen ? " (frozen)" : "") : "";
            case TextSetter t: return "\"" + t.text + "\"";
            case SrAnimator a: return a.lastText != null ? "\"" + a.lastText + "\"" : "";
            case QualeniaBaseScroller s: return "(" + string.Join(", ", s.elements.Where(e => e != null).Select(e => e.name)) + ")";
            case EndGameScreen e: return e.wonCard != null ? "won " + e.count + " x " + e.wonCard : "";
            case PlayerClick p:
                return p.playerName + " (" + p.avatar + ") authority " + p.authority + (p.discard > 0 ? " discarding " + p.discard : "") + (p.glow ? " (attackable)" : "");
            case MissionButtonScript m:
                // The three star tests are counted, giving a number from 0 to 3.
                int stars = new[] { AchievementData.star1(m.Stars), AchievementData.star2(m.Stars), AchievementData.star3(m.Stars) }.Count(lit => lit);
                return "mission \"" + (m.icon != null && m.icon.sprite != null ? m.icon.sprite.name : "") + "\" stars " + stars;
            case GcmManager g:
                return "notifications " + OnOff(g.Notification) + ", sound " + OnOff(g.NotificationSound) + ", vibrate " + OnOff(g.NotificationVibrate) + ", light " + OnOff(g.NotificationLight);
            default: return null;
        }
    }

    private static string OnOff(bool on) { return on ? "on" : "off"; }

    /// <summary>
    /// The FieldInfo is looked up once and shared by every Look.
    /// </summary>
    private static readonly FieldInfo ZoomedCard = typeof(ZoomCardScript).GetField("mCard", BindingFlags.NonPublic | BindingFlags.Instance);
}
