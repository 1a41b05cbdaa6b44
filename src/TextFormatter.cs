/*
 * Sizes a background image to fit whatever string is assigned through Text. The setter lays the
 * string out with the Text component's own settings, capped at MaxTextWidth. It converts the
 * preferred size from pixels to units, caps the width, then pads the background by the margins on
 * each axis. Start caches the component, its generator and its pixel scale, so Text must not be
 * assigned before Start runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Guarantees the GetComponent&lt;Text&gt; call in Start finds a component.
/// </summary>
[RequireComponent(typeof(Text))]
public class TextFormatter : MonoBehaviour
{
    public Image Background;

    public float MaxTextWidth = 360;

    public float LeftMargin = 24f;

    public float RightMargin = 19f;

    public float TopMargin = 15f;

    public float BottomMargin = 15f;

    private Text _textComponent;
    private TextGenerator _generator;
    private float _pixelsPerUnit;
    private string _text;

    public string Text
    {
        get { return _text; }
        set
        {
            
            _text = value;
            // Clears any cached layout so Populate regenerates for the new string.
            _generator.Invalidate();
            
            // Width is fixed at MaxTextWidth so lines can wrap there; 1024 is the height of the
            // layout area.
            TextGenerationSettings settings = _textComponent.GetGenerationSettings(new Vector2(MaxTextWidth, 1024));
            _generator.Populate(value, settings);

            // Dividing by pixelsPerUnit turns generator pixel sizes into rect units. For example,
            // 500 pixels at 2 pixels per unit becomes 250.
            float width = _generator.GetPreferredWidth(value, settings) / _pixelsPerUnit;
            float height = _generator.GetPreferredHeight(value, settings) / _pixelsPerUnit;

            // Example: a preferred width of 400 is capped to 360, so the background becomes 24 +
            // 19 + 360 = 403 wide.
            if(width > MaxTextWidth)
            {
                width = MaxTextWidth;
            }

            _textComponent.text = value;

            Background.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, LeftMargin + RightMargin + width);
            // Height is not capped, so long text grows the background downward by the text height
            // plus 30.
            Background.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, TopMargin + BottomMargin + height);
        }
    }

    IEnumerator GetTextSize()
    {
        yield return null;

        print("  --- " + _textComponent.preferredWidth + ":" + _textComponent.preferredHeight);
        print("  === " + LayoutUtility.GetPreferredSize(_textComponent.rectTransform, 0) + ":" + LayoutUtility.GetPreferredSize(_textComponent.rectTransform, 1));
    }

    private void Start()
    {
        _textComponent = GetComponent<Text>();
        _generator = _textComponent.cachedTextGenerator;
        _pixelsPerUnit = _textComponent.pixelsPerUnit;
    }
}
