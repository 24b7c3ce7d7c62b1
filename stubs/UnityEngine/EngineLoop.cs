// Engine stand-in: the player loop. It keeps the scene's objects, calls the MonoBehaviour
// messages (Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy,
// OnApplicationQuit), runs coroutines and Invoke on a simulated clock, and loads scenes through
// builders that the host registers by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Each frame advances the simulated clock by this fixed step. In Unity, the time between
        /// frames varies with the real frame rate.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        private static List<GameObject> building;
        private static string pendingScene;
        private static bool pendingAdditive;

        /// <summary>Builds a scene that no builder is registered for (null: none).</summary>
        public static Func<string, Action> SceneFallback;
        /// <summary>Called after a scene is built and before its objects awake (inspector values).</summary>
        public static Action<string> SceneBuilt;
        /// <summary>Runs once a frame, after Update (the tween engines step here).</summary>
        public static event Action AfterUpdate;
        public static string ActiveScene { get; private set; }
        public static bool QuitRequested { get; internal set; }
        public static float Now { get; private set; }
        public static int FrameCount { get; private set; }

        private class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

        public static bool HasScene(string name)
        {
            return scenes.ContainsKey(name) || (SceneFallback != null && SceneFallback(name) != null);
        }

        /// <summary>Clears the whole world: objects, coroutines, clock and scene.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Objects().Where(g => g.transform.parent == null)) Destroy(go);
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingScene = null;
            ActiveScene = null;
            QuitRequested = false;
            Now = 0;
            FrameCount = 0;
            Input.Clear();
            PlayerPrefs.Unload();
            Screen.Unload();
            QualitySettings.Unload();
        }

        // ---- objects ----

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (building != null) building.Add(go);
        }

        public static IEnumerable<GameObject> Objects() { return objects.Where(g => !g.destroyed).ToList(); }

        /// <summary>The root objects of the scene (prefabs are not in it).</summary>
        public static IEnumerable<GameObject> Roots() { return Objects().Where(g => g.transform.parent == null && !g.isPrefab); }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in Objects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            }
        }

        /// <summary>Marks a scene-built object as a prefab: it stays out of the scene and is only cloned.</summary>
        public static GameObject MarkPrefab(GameObject go)
        {
            go.isPrefab = true;
            go.keepOnLoad = true;
            return go;
        }

        internal static void ComponentAdded(Component c)
        {
            if (building != null || !(c is MonoBehaviour mb) || !c.go.activeInHierarchy) return;
            Wake(mb);
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                CallMessage(mb, "Awake", null);
            }
            if (mb.enabled && !mb.destroyed && mb.go.activeInHierarchy) CallMessage(mb, "OnEnable", null);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (building != null && building.Contains(go.transform.root.gameObject)) return;
            foreach (MonoBehaviour mb in Behaviours(go, active))
            {
                if (active) Wake(mb);
                else if (mb.awoken && mb.enabled)
                {
                    coroutines.RemoveAll(co => co.owner == mb);
                    CallMessage(mb, "OnDisable", null);
                }
            }
        }

        // The behaviours below go whose activity follows go's (children that are off themselves stay out).
        private static List<MonoBehaviour> Behaviours(GameObject go, bool includeRoot)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            Collect(go, list, true);
            return list;
        }

        private static void Collect(GameObject go, List<MonoBehaviour> list, bool root)
        {
            if (!root && !go.active) return;
            list.AddRange(go.components.OfType<MonoBehaviour>());
            foreach (Transform t in go.transform.children.ToArray()) Collect(t.gameObject, list, false);
        }

        /// <summary>
        /// Destruction here happens at once: OnDisable and OnDestroy run, and the object leaves the
        /// list, inside the call. Unity's Object.Destroy holds actual destruction until the end of
        /// the current frame.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) Destroy(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToArray()) DestroyComponent(c, active);
                go.destroyed = true;
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component comp)
            {
                if (comp is Transform) { Destroy(comp.go); return; }
                DestroyComponent(comp, comp.go.activeInHierarchy);
                comp.go.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        private static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb && mb.awoken)
            {
                if (active && mb.enabled) CallMessage(mb, "OnDisable", null);
                CallMessage(mb, "OnDestroy", null);
            }
            c.destroyed = true;
            coroutines.RemoveAll(co => co.owner == c);
            invokes.RemoveAll(i => i.owner == c);
        }

        internal static Object Clone(Object original, Transform parent)
        {
            if (original is Component comp)
            {
                GameObject copyGo = (GameObject)Clone(comp.go, parent);
                return copyGo.components[comp.go.components.IndexOf(comp)];
            }
            GameObject src = (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(src, map);
            copy.name = src.name + "(Clone)";
            copy.isPrefab = false;
            copy.keepOnLoad = false;
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            if (building == null && copy.activeInHierarchy)
                foreach (MonoBehaviour mb in Behaviours(copy, true)) Wake(mb);
            return copy;
        }

        private static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(src.name);
            copy.active = src.active;
            copy.layer = src.layer;
            copy.tag = src.tag;
            map[src] = copy;
            map[src.transform] = copy.transform;
            Transform st = src.transform, ct = copy.transform;
            ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            ((RectTransform)ct).sizeDelta = ((RectTransform)st).sizeDelta;
            foreach (Component c in src.components.Skip(1))
                map[c] = copy.AddInternal((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in st.children)
                CopyTree(child.gameObject, map).transform.SetParent(ct, false);
            return copy;
        }

        /// <summary>
        /// A serialized field that holds a List or a plain serializable class gets the same
        /// reference as the original, so the clone and the original share one instance. Unity's
        /// Instantiate gives the clone its own deep copy of such data. Only Object references and
        /// Object arrays are pointed into the copied tree here.
        /// </summary>
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(EngineLoop).Assembly;
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (!(engineType || (serialized && !f.IsNotSerialized)) || f.DeclaringType == typeof(MonoBehaviour)) continue;
                    object value = f.GetValue(from);
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) value = mapped;
                    else if (value is Object[] arr) value = RemapArray(arr, map);
                    else if (value is Events.UnityEventBase ev) value = CopyEvent(ev);
                    f.SetValue(to, value);
                }
            }
        }

        // A serialized array of references into the copied tree points into the copy, as the engine's does.
        private static Array RemapArray(Object[] arr, Dictionary<Object, Object> map)
        {
            Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
            for (int i = 0; i < arr.Length; i++)
                copy.SetValue(arr[i] != null && map.TryGetValue(arr[i], out Object m) ? m : arr[i], i);
            return copy;
        }

        // A copied event starts with the original's listeners (its wiring) but takes its own from then on.
        private static object CopyEvent(Events.UnityEventBase ev)
        {
            object copy = Activator.CreateInstance(ev.GetType());
            for (Type t = ev.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField("listeners", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null)
                    foreach (object l in (IList)f.GetValue(ev)) ((IList)f.GetValue(copy)).Add(l);
            }
            return copy;
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (methodCache.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            methodCache[key] = m;
            return m;
        }

        /// <summary>Calls a message by name the way the engine does; false when the object has no such method.</summary>
        public static bool CallMessage(Component target, string name, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
            try
            {
                object result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        // ---- coroutines and invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co == null) return;
            co.done = true;
            coroutines.Remove(co);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == owner).ToList()) StopCoroutine(co);
        }

        private static void Step(Coroutine co)
        {
            co.lastFrame = FrameCount;
            co.waitCoroutine = null;
            co.waitCustom = null;
            co.endOfFrame = false;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    moved = false;
                    co.stack.Clear();
                }
                if (!moved)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        coroutines.Remove(co);
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (current is Coroutine other)
                {
                    if (other.done) continue;
                    co.waitCoroutine = other;
                }
                else if (current is WaitForSeconds w) co.resumeAt = Now + w.seconds;
                else if (current is WaitForEndOfFrame) co.endOfFrame = true;
                else if (current is CustomYieldInstruction custom) co.waitCustom = custom;
                return;
            }
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.done || co.owner.destroyed || !co.owner.go.activeInHierarchy) return false;
            if (co.endOfFrame) return endOfFrame;
            if (endOfFrame || co.lastFrame == FrameCount) return false;
            if (co.waitCoroutine != null && !co.waitCoroutine.done) return false;
            if (co.waitCustom != null && co.waitCustom.keepWaiting) return false;
            return Now >= co.resumeAt;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
                if (Ready(co, endOfFrame)) Step(co);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, due = Now + time });
        }

        // ---- the frame ----

        /// <summary>Runs one frame: Start, Update, Invoke, coroutines, LateUpdate, OnGUI, end of frame, scene load.</summary>
        public static void Frame()
        {
            FrameCount++;
            Now += FrameTime;
            List<MonoBehaviour> live = LiveBehaviours();
            foreach (MonoBehaviour mb in live)
            {
                if (mb.started || !Alive(mb)) continue;
                mb.started = true;
                CallMessage(mb, "Start", null);
            }
            foreach (MonoBehaviour mb in live) if (mb.started && Alive(mb)) CallMessage(mb, "Update", null);
            AfterUpdate?.Invoke();
            foreach (InvokeEntry i in invokes.ToList())
            {
                if (Now < i.due || !invokes.Contains(i)) continue;
                invokes.Remove(i);
                if (Alive(i.owner)) CallMessage(i.owner, i.method, null);
            }
            RunCoroutines(false);
            foreach (MonoBehaviour mb in live) if (mb.started && Alive(mb)) CallMessage(mb, "LateUpdate", null);
            GUI.BeginFrame();
            foreach (MonoBehaviour mb in LiveBehaviours()) if (mb.started && Alive(mb)) CallMessage(mb, "OnGUI", null);
            GUI.EndFrame();
            RunCoroutines(true);
            Input.EndFrame();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadNow(scene, pendingAdditive);
            }
        }

        /// <summary>Runs frames until the simulated clock has advanced by the given seconds.</summary>
        public static void Run(float seconds)
        {
            float end = Now + seconds - FrameTime / 2;
            do Frame(); while (Now < end && !QuitRequested);
        }

        private static bool Alive(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.go.activeInHierarchy; }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in Objects())
                if (go.activeInHierarchy)
                    list.AddRange(go.components.OfType<MonoBehaviour>().Where(mb => mb.awoken && Alive(mb)));
            return list;
        }

        // ---- scenes and quitting ----

        internal static void QueueScene(string name, bool additive)
        {
            pendingScene = name;
            pendingAdditive = additive;
        }

        /// <summary>Loads a scene at once: the old scene goes (but DontDestroyOnLoad), the builder runs, then its objects awake.</summary>
        public static bool LoadNow(string name, bool additive = false)
        {
            Action builder;
            if (!scenes.TryGetValue(name, out builder)) builder = SceneFallback?.Invoke(name);
            if (builder == null)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it is not a scene of this build");
                return false;
            }
            if (!additive)
                foreach (GameObject go in Roots().Where(g => !g.keepOnLoad).ToList()) Destroy(go);
            ActiveScene = name;
            building = new List<GameObject>();
            List<GameObject> built;
            try
            {
                builder();
                SceneBuilt?.Invoke(name);
            }
            finally
            {
                built = building;
                building = null;
            }
            foreach (GameObject go in built)
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) Wake(mb);
            return true;
        }

        internal static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            foreach (MonoBehaviour mb in LiveBehaviours()) CallMessage(mb, "OnApplicationQuit", null);
            // The engine keeps its screen and quality settings and writes the prefs as the application quits.
            Screen.Keep();
            QualitySettings.Keep();
            PlayerPrefs.Save();
        }
    }
}
