// Engine stand-in: the tween plug-ins HOTween (Holoville.HOTween) and DOTween (DG.Tweening's DOFade).
// A tween sets the named fields or properties of its target by reflection each frame on the
// simulated clock (float, Color, Vector2, Vector3, Quaternion, linear; other types jump at the end),
// starting from the values they have when it first steps; a duration of 0 or less completes at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
    /// <summary>
    /// Has one member only, where HOTween's EaseType has many.
    /// </summary>
    public enum EaseType { EaseInOutCubic }

    public delegate void TweenCallback();

    public interface IHOTweenComponent
    {
        bool isComplete { get; }
        bool isEmpty { get; }
    }

    public abstract class ABSTweenComponent : IHOTweenComponent
    {
        internal float elapsed;
        internal bool complete;

        public bool isComplete { get { return complete; } }
        public abstract bool isEmpty { get; }
        internal abstract float duration { get; }

        /// <summary>Shows the tween as it is the given seconds after its start.</summary>
        internal abstract void Goto(float time);

        /// <summary>Goto, but a tween that fails is logged and ends.</summary>
        internal void Run(float time)
        {
            try
            {
                Goto(time);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                complete = true;
            }
        }

        public void Play()
        {
            if (!complete && !HOTween.running.Contains(this)) HOTween.running.Add(this);
        }
    }

    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();

        public TweenParms Prop(string p_propName, object p_endVal)
        {
            props.Add(new KeyValuePair<string, object>(p_propName, p_endVal));
            return this;
        }

        /// <summary>Eases are linear here.</summary>
        public TweenParms Ease(EaseType p_easeType) { return this; }
    }

    public class Tweener : ABSTweenComponent
    {
        private class Prop
        {
            public MemberInfo member;
            public Type type;
            public object start, end;
        }

        private readonly object target;
        private readonly float mDuration;
        private readonly List<Prop> props = new List<Prop>();
        private bool started;

        internal Tweener(object target, float duration, TweenParms parms)
        {
            this.target = target;
            mDuration = duration;
            foreach (KeyValuePair<string, object> p in parms.props)
            {
                MemberInfo m = Member(target.GetType(), p.Key);
                if (m == null) Debug.LogWarning("HOTween: " + target.GetType().Name + " has no field or property " + p.Key);
                else props.Add(new Prop { member = m, type = m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType, end = p.Value });
            }
        }

        public override bool isEmpty { get { return props.Count == 0; } }
        internal override float duration { get { return Mathf.Max(mDuration, 0f); } }

        private static MemberInfo Member(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (StringComparison cmp in new[] { StringComparison.Ordinal, StringComparison.OrdinalIgnoreCase })
                for (Type t = type; t != null; t = t.BaseType)
                {
                    MemberInfo m = t.GetProperties(flags | BindingFlags.DeclaredOnly).FirstOrDefault(p => p.CanWrite && p.CanRead && string.Equals(p.Name, name, cmp))
                        ?? (MemberInfo)t.GetFields(flags | BindingFlags.DeclaredOnly).FirstOrDefault(f => string.Equals(f.Name, name, cmp));
                    if (m != null) return m;
                }
            return null;
        }

        private object Get(MemberInfo m) { return m is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)m).GetValue(target); }

        private void Set(MemberInfo m, object value)
        {
            if (m is FieldInfo f) f.SetValue(target, value);
            else ((PropertyInfo)m).SetValue(target, value);
        }

        private static object Lerp(Prop p, float t)
        {
            if (p.type == typeof(float)) return Mathf.Lerp((float)p.start, Convert.ToSingle(p.end), t);
            if (p.type == typeof(Color)) return Color.Lerp((Color)p.start, (Color)p.end, t);
            if (p.type == typeof(Vector3)) return Vector3.Lerp((Vector3)p.start, (Vector3)p.end, t);
            if (p.type == typeof(Vector2)) { Vector2 a = (Vector2)p.start, b = (Vector2)p.end; return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t); }
            if (p.type == typeof(Quaternion))
                return Quaternion.Slerp((Quaternion)p.start, p.end is Vector3 euler ? Quaternion.Euler(euler) : (Quaternion)p.end, t);
            return t >= 1f ? p.end : p.start;
        }

        internal override void Goto(float time)
        {
            if (target is UnityEngine.Object o && o == null)
            {
                complete = true;
                return;
            }
            float t = duration > 0 ? Mathf.Clamp01(time / duration) : 1f;
            if (!started)
            {
                started = true;
                foreach (Prop p in props) p.start = Get(p.member);
            }
            foreach (Prop p in props) Set(p.member, Lerp(p, t));
            if (t >= 1f) complete = true;
        }
    }

    /// <summary>Tweens and callbacks on a timeline; it starts on Play.</summary>
    public class Sequence : ABSTweenComponent
    {
        private class Item
        {
            public float at;
            public ABSTweenComponent tween;
            public TweenCallback callback;
        }

        private readonly List<Item> items = new List<Item>();

        public override bool isEmpty { get { return items.Count == 0; } }
        internal override float duration { get { return items.Select(i => i.at + (i.tween != null ? i.tween.duration : 0f)).DefaultIfEmpty(0f).Max(); } }

        public void Insert(float p_time, IHOTweenComponent p_twMember)
        {
            ABSTweenComponent tween = p_twMember as ABSTweenComponent;
            if (tween == null) return;
            HOTween.running.Remove(tween);
            items.Add(new Item { at = p_time, tween = tween });
        }

        public float Append(IHOTweenComponent p_twMember)
        {
            Insert(duration, p_twMember);
            return duration;
        }

        public float AppendCallback(TweenCallback p_callback)
        {
            items.Add(new Item { at = duration, callback = p_callback });
            return duration;
        }

        internal override void Goto(float time)
        {
            foreach (Item i in items.ToList())
            {
                if (time < i.at) continue;
                if (i.callback != null)
                {
                    TweenCallback c = i.callback;
                    i.callback = null;
                    c();
                }
                else if (i.tween != null && !i.tween.complete) i.tween.Run(time - i.at);
            }
            if (time >= duration) complete = true;
        }
    }

    public static class HOTween
    {
        internal static readonly List<ABSTweenComponent> running = new List<ABSTweenComponent>();

        static HOTween() { EngineLoop.AfterUpdate += Step; }

        /// <summary>
        /// An empty body. In HOTween, Init sets up the engine before tweens run. Here stepping is
        /// hooked onto EngineLoop.AfterUpdate by the static constructor the first time the class is
        /// touched.
        /// </summary>
        public static void Init() { }

        public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal)
        {
            return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal));
        }

        public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
        {
            Tweener tween = new Tweener(p_target, p_duration, p_parms);
            if (p_duration <= 0) tween.Run(0f);
            else running.Add(tween);
            return tween;
        }

        private static void Step()
        {
            foreach (ABSTweenComponent tween in running.ToList())
            {
                tween.elapsed += Time.deltaTime;
                tween.Run(tween.elapsed);
                if (tween.complete) running.Remove(tween);
            }
        }
    }
}

namespace Holoville.HOTween.Plugins
{
    internal static class Placeholder { }
}

namespace DG.Tweening
{
    /// <summary>
    /// Has no members, unlike DOTween's Tweener, through which a running tween is configured and
    /// controlled.
    /// </summary>
    public sealed class Tweener
    {
        internal Tweener() { }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            Holoville.HOTween.HOTween.To(target, duration, "alpha", endValue);
            // A new object with no link to the HOTween tween just started, so the return value
            // cannot reach that tween. DOTween returns the running tween itself.
            return new Tweener();
        }
    }
}
