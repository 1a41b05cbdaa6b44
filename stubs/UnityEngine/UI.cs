// Stand-in for UnityEngine.UI (Unity's UI package): the UI components keep what the game sets; nothing is
// drawn. Text measures itself with a fixed character size (TextGenerator) so layout code gets real sizes.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Imitates Unity's UI components as stores for the values the game sets: nothing is drawn or
    /// laid out, and Text measures itself with TextGenerator's fixed glyph size instead of font
    /// metrics.
    /// </summary>
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        private string _text = "";
        private TextGenerator _generator;

        public virtual string text { get { return _text; } set { _text = value ?? ""; } }
        public int fontSize { get; set; } = 14;
        public float lineSpacing { get; set; } = 1f;
        public float pixelsPerUnit { get { return 1f; } }
        public TextGenerator cachedTextGenerator { get { return _generator ?? (_generator = new TextGenerator()); } }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings { fontSize = fontSize, lineSpacing = lineSpacing, generationExtents = extents, scaleFactor = 1f };
        }

        public virtual float preferredWidth { get { return cachedTextGenerator.GetPreferredWidth(_text, GetGenerationSettings(Vector2.zero)); } }
        public virtual float preferredHeight
        {
            get { return cachedTextGenerator.GetPreferredHeight(_text, GetGenerationSettings(new Vector2(rectTransform == null ? 0 : rectTransform.rect.width, 0))); }
        }
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }

        public static ColorBlock defaultColorBlock
        {
            get { return new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white, disabledColor = Color.gray, colorMultiplier = 1f, fadeDuration = 0.1f }; }
        }
    }

    public class Selectable : UIBehaviour
    {
        private Image _image;

        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public Image image { get { return _image ?? GetComponent<Image>(); } set { _image = value; } }

        public bool IsInteractable() { return interactable && gameObject.activeInHierarchy; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // eventData is ignored here and in Toggle, so any pointer button clicks, where Unity's
            // Button and Toggle react to the left button only.
            if (IsInteractable() && enabled) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        private bool _isOn;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get { return _isOn; }
            set { if (_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable() && enabled) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        private float _value;

        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == _value) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }

        public float normalizedValue
        {
            get { return maxValue == minValue ? 0f : (value - minValue) / (maxValue - minValue); }
            set { this.value = minValue + value * (maxValue - minValue); }
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        private string _text = "";

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public string text
        {
            get { return _text; }
            set
            {
                string v = value ?? "";
                if (v == _text) return;
                _text = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        private Vector2 _normalizedPosition = new Vector2(0f, 1f);

        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        public Vector2 normalizedPosition
        {
            get { return _normalizedPosition; }
            // Only stores the value and fires onValueChanged; content does not move, unlike Unity,
            // which scrolls it to match.
            set { _normalizedPosition = value; onValueChanged.Invoke(value); }
        }

        public void StopMovement() { velocity = Vector2.zero; }
    }

    public abstract class LayoutGroup : UIBehaviour { }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        /// <summary>
        /// Stored only; layout groups here never arrange their children.
        /// </summary>
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class BaseMeshEffect : UIBehaviour { }

    public class Shadow : BaseMeshEffect
    {
    }

    public class Outline : Shadow { }

    public static class LayoutUtility
    {
        /// <summary>Preferred size of the element along an axis (0 = width, 1 = height), from the Text on it.</summary>
        public static float GetPreferredSize(RectTransform rect, int axis)
        {
            // Only a Text on the object counts, else the current rect size is returned, where
            // Unity asks every layout element on the object.
            Text text = rect.GetComponent<Text>();
            if (text != null) return axis == 0 ? text.preferredWidth : text.preferredHeight;
            return axis == 0 ? rect.rect.width : rect.rect.height;
        }
    }
}

namespace UnityEngine
{
    public struct TextGenerationSettings
    {
        public int fontSize;
        public float lineSpacing;
        public Vector2 generationExtents;
        public float scaleFactor;
    }

    /// <summary>Lays text out with a fixed glyph size: a character is half the font size wide, a line the font size high.</summary>
    public class TextGenerator
    {
        public int lineCount { get; private set; }

        public void Invalidate() { lineCount = 0; }

        public bool Populate(string str, TextGenerationSettings settings)
        {
            // Always returns true and builds no glyphs; only lineCount is filled in.
            lineCount = Lines(str, settings).Count;
            return true;
        }

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            float widest = 0f;
            foreach (string line in (str ?? "").Split('\n')) widest = Mathf.Max(widest, line.Length * settings.fontSize * 0.5f);
            return widest;
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            return Lines(str, settings).Count * settings.fontSize * Mathf.Max(settings.lineSpacing, 1f);
        }

        private static List<string> Lines(string str, TextGenerationSettings settings)
        {
            var lines = new List<string>();
            float charWidth = settings.fontSize * 0.5f;
            int perLine = settings.generationExtents.x > 0 ? Math.Max(1, (int)(settings.generationExtents.x / charWidth)) : int.MaxValue;
            foreach (string paragraph in (str ?? "").Split('\n'))
            {
                string rest = paragraph;
                while (rest.Length > perLine)
                {
                    int cut = rest.LastIndexOf(' ', perLine);
                    if (cut <= 0) cut = perLine;
                    lines.Add(rest.Substring(0, cut));
                    rest = rest.Substring(cut).TrimStart(' ');
                }
                lines.Add(rest);
            }
            return lines;
        }
    }
}
