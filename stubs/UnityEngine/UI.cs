// Engine stand-in: uGUI (UnityEngine.UI, UnityEngine.EventSystems), TextMeshPro (TMPro) and the
// IMGUI frame as plain state: widgets hold their values, buttons and events call their listeners,
// and Describe() tells the host's `look` what a widget shows.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>What a widget shows, for the host's `look`.</summary>
    public interface IDescribed
    {
        string Describe();
    }

    public static partial class GUI
    {
        /// <summary>The labels and buttons the last OnGUI pass drew.</summary>
        public static readonly List<string> Drawn = new List<string>();
        private static readonly List<string> drawing = new List<string>();

        internal static void BeginFrame() { drawing.Clear(); BeginPass(); }

        internal static void EndFrame()
        {
            Drawn.Clear();
            Drawn.AddRange(drawing);
            EndPass();
        }

        internal static void Record(string item) { drawing.Add(item); }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public interface IEventSystemHandler { }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public int pixelDragThreshold = 10;
        public static EventSystem current { get { return Object.FindObjectOfType<EventSystem>(); } }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Text : MaskableGraphic, IDescribed
    {
        public string text = "";
        public int fontSize = 14;
        public string Describe() { return "\"" + text + "\""; }
    }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
        public static ColorBlock defaultColorBlock { get { return new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.gray, disabledColor = Color.gray }; } }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
    }

    public class Button : Selectable, IDescribed
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public string Describe()
        {
            Text label = GetComponentInChildren<Text>();
            TMPro.TMP_Text tmp = GetComponentInChildren<TMPro.TMP_Text>();
            string caption = label != null ? label.text : tmp != null ? tmp.text : null;
            return "button" + (caption != null ? " \"" + caption + "\"" : "") + (interactable ? "" : " (disabled)");
        }
    }

    public class Toggle : Selectable, IDescribed
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool mOn;

        public bool isOn
        {
            get { return mOn; }
            set
            {
                if (mOn == value) return;
                mOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public string Describe() { return "toggle " + (isOn ? "on" : "off"); }
    }

    public class Slider : Selectable, IDescribed
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue;
        public float maxValue = 1f;
        public bool wholeNumbers;
        private float mValue;

        public float value
        {
            get { return mValue; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (mValue == v) return;
                mValue = v;
                onValueChanged.Invoke(v);
            }
        }

        public string Describe() { return "slider " + value; }
    }

    public class Scrollbar : Selectable, IDescribed
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        public ScrollEvent onValueChanged = new ScrollEvent();
        public float size = 0.2f;
        private float mValue;

        public float value
        {
            get { return mValue; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (mValue == v) return;
                mValue = v;
                onValueChanged.Invoke(v);
            }
        }

        public string Describe() { return "scrollbar " + value.ToString("F2"); }
    }

    public class InputField : Selectable, IDescribed
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        private string mText = "";

        public string text
        {
            get { return mText; }
            set
            {
                string v = value ?? "";
                if (mText == v) return;
                mText = v;
                onValueChanged.Invoke(v);
            }
        }

        public string Describe() { return "input \"" + text + "\""; }
    }

    public class ScrollRect : UIBehaviour
    {
        /// <summary>
        /// A plain field here: setting it moves no content, and it does not follow the content. In
        /// Unity this property reads and sets the scroll position of content within the view.
        /// </summary>
        public Vector2 normalizedPosition;
        public RectTransform content;
    }

    /// <summary>
    /// Lays nothing out. In Unity, layout groups size and place their child RectTransforms, with
    /// spacing as the gap between them; here spacing is only stored.
    /// </summary>
    public class LayoutGroup : UIBehaviour { }

    public class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    /// <summary>
    /// Only stores aspectRatio, where Unity's AspectRatioFitter resizes its RectTransform to keep
    /// that ratio.
    /// </summary>
    public class AspectRatioFitter : UIBehaviour
    {
        public float aspectRatio = 1f;
    }
}

namespace TMPro
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;

    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4 }

    public enum TextAlignmentOptions { TopLeft, Top, TopRight, Left, Center, Right, Midline, BottomLeft, Bottom, BottomRight }

    public class TMP_Text : MaskableGraphic, IDescribed
    {
        public string text = "";
        public float fontSize = 36f;
        public FontStyles fontStyle;
        public TextAlignmentOptions alignment;
        public Color32 outlineColor;

        public float alpha
        {
            get { return color.a; }
            set { color = new Color(color.r, color.g, color.b, value); }
        }

        public string Describe() { return "\"" + text + "\"" + (color == Color.white ? "" : " " + color); }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }

    public class TMP_InputField : Selectable, IDescribed
    {
        [System.Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        private string mText = "";

        public string text
        {
            get { return mText; }
            set
            {
                string v = value ?? "";
                if (mText == v) return;
                mText = v;
                onValueChanged.Invoke(v);
            }
        }

        public string Describe() { return "input \"" + text + "\""; }
    }
}
