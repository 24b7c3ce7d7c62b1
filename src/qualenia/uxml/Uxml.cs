using System;
using System.Globalization;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

namespace qualenia.uxml
{
    /// <summary>
    /// The markup helpers the processors use: typed attributes, components and colours.
    /// </summary>
    public static class Uxml
    {
        /// <summary>Runs f with go's component T, if it has one.</summary>
        public static void WithComponent<T>(GameObject go, Action<T> f)
        {
            T c = go.GetComponent<T>();
            if (c != null)
            {
                f(c);
            }
        }

        /// <summary>The attribute as T (text, number, bool or enum name), or defaultValue when absent.</summary>
        public static T GetAttr<T>(XmlElement el, string name, T defaultValue)
        {
            if (!el.HasAttribute(name))
            {
                return defaultValue;
            }
            string v = el.GetAttribute(name);
            if (typeof(T).IsEnum)
            {
                return (T)Enum.Parse(typeof(T), v, true);
            }
            return (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>For flags: the attribute's flags added to defaultValue's.</summary>
        public static T GetAddAttr<T>(XmlElement el, string name, T defaultValue)
        {
            if (!el.HasAttribute(name))
            {
                return defaultValue;
            }
            long flags = Convert.ToInt64(GetAttr(el, name, defaultValue)) | Convert.ToInt64(defaultValue);
            return (T)Enum.ToObject(typeof(T), flags);
        }

        /// <summary>Runs f with the attribute's text, if the element has it.</summary>
        public static void Optional(XmlElement el, string name, Action<string> f)
        {
            if (el.HasAttribute(name))
            {
                f(el.GetAttribute(name));
            }
        }

        /// <summary>"#RRGGBB" or "#RRGGBBAA".</summary>
        public static Color ParseColor(string s)
        {
            string hex = s.TrimStart('#');
            Func<int, float> part = i => i + 2 <= hex.Length ? int.Parse(hex.Substring(i, 2), NumberStyles.HexNumber) / 255f : 1f;
            return new Color(part(0), part(2), part(4), part(6));
        }

        /// <summary>Changes the selectable's colours through f.</summary>
        public static void SetColor(Selectable s, Action<UxmlColors> f)
        {
            f(new UxmlColors(s));
        }
    }

    /// <summary>A selectable's colour block, each colour written straight back to it.</summary>
    public class UxmlColors
    {
        private readonly Selectable mSelectable;

        public UxmlColors(Selectable s)
        {
            mSelectable = s;
        }

        public Color normalColor
        {
            get { return mSelectable.colors.normalColor; }
            set { ColorBlock c = mSelectable.colors; c.normalColor = value; mSelectable.colors = c; }
        }

        public Color highlightedColor
        {
            get { return mSelectable.colors.highlightedColor; }
            set { ColorBlock c = mSelectable.colors; c.highlightedColor = value; mSelectable.colors = c; }
        }

        public Color pressedColor
        {
            get { return mSelectable.colors.pressedColor; }
            set { ColorBlock c = mSelectable.colors; c.pressedColor = value; mSelectable.colors = c; }
        }
    }
}
