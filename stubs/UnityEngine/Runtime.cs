// Engine stand-in: coroutine handles, yield instructions, the simulated clock, the device input
// that the host feeds, logging to standard output, Random (seeded anew at each start), attributes and events.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int lastFrame;
        internal float resumeAt;
        internal bool endOfFrame;
        internal Coroutine waitCoroutine;
        internal CustomYieldInstruction waitCustom;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Always reports a finished operation at full progress, so any code that waits on it or
        /// polls isDone goes on at once. In Unity, isDone stays false and progress stays below 1
        /// until the real load ends.
        /// </summary>
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
    }

    public static class Time
    {
        public static float time { get { return EngineLoop.Now; } }
        public static float deltaTime { get { return EngineLoop.FrameTime; } }
        /// <summary>
        /// Returns the same simulated clock as time. In Unity, realtimeSinceStartup is wall-clock
        /// time that keeps running whatever the time scale.
        /// </summary>
        public static float realtimeSinceStartup { get { return EngineLoop.Now; } }
    }

    /// <summary>
    /// Only a subset of keys, numbered in order from None as 0. Unity's KeyCode has many more
    /// members with other numbers (A is 97 and Space is 32), so a key cast to int does not match
    /// Unity's value.
    /// </summary>
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, BackQuote, UpArrow, DownArrow, LeftArrow, RightArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }

    /// <summary>The device: the host presses keys and buttons and moves the pointer for the next frame.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static Vector3 mousePosition;

        public static void PressKey(KeyCode key) { down.Add(key); held.Add(key); }
        public static void ReleaseKey(KeyCode key) { held.Remove(key); }

        internal static void EndFrame() { down.Clear(); }
        internal static void Clear() { down.Clear(); held.Clear(); mousePosition = Vector3.zero; }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        private static void Write(LogType type, string prefix, object message, string trace)
        {
            string text = message == null ? "Null" : message.ToString();
            System.Console.Out.WriteLine(prefix + text);
            System.Console.Out.Flush();
            Application.RaiseLog(text, trace ?? "", type);
        }

        public static void Log(object message) { Write(LogType.Log, "", message, null); }
        /// <summary>
        /// The context is dropped here, while Unity keeps it so the console entry points at that
        /// object.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write(LogType.Warning, "Warning: ", message, null); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write(LogType.Error, "Error: ", message, null); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, "Exception: ", exception.ToString(), exception.StackTrace);
        }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
    }

    /// <summary>A seeded xorshift128 generator: the same seed gives the same run.</summary>
    public static class Random
    {
        private static uint x, y, z, w;

        // The engine seeds it differently on each start; a fixed deal sets its seed with InitState.
        static Random() { InitState((int)DateTime.Now.Ticks); }

        public static void InitState(int seed)
        {
            x = (uint)seed;
            y = x * 1812433253u + 1;
            z = y * 1812433253u + 1;
            w = z * 1812433253u + 1;
        }

        private static uint Next()
        {
            uint t = x ^ (x << 11);
            x = y; y = z; z = w;
            w = w ^ (w >> 19) ^ t ^ (t >> 8);
            return w;
        }

        /// <summary>Between min (inclusive) and max (exclusive); computed in 64 bits so the whole int range works.</summary>
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            long span = (long)max - min;
            return (int)(min + (long)(Next() % (ulong)span));
        }

        /// <summary>Between min and max, both inclusive.</summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }

        public static float value { get { return (Next() & 0xFFFFFF) / (float)0xFFFFFF; } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        public abstract void RemoveAllListeners();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public override void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public override void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
    }
}
