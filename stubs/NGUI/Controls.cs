// Stand-in for NGUI's controls: UIButton (state sprites), UIScrollBar (bar size), UISlider (value), UIInput (typed value shown in its label).
using UnityEngine;

/// <summary>A button whose sprite follows its state; with no pointer over it, it stays in the normal state.</summary>
public class UIButton : MonoBehaviour
{
    [SerializeField] string mNormalSprite;
    public string hoverSprite, pressedSprite, disabledSprite;

    /// <summary>The normal-state sprite; setting it shows it on the button's UISprite at once.</summary>
    public string normalSprite
    {
        get => mNormalSprite;
        set
        {
            mNormalSprite = value;
            UISprite sprite = GetComponent<UISprite>();
            if (sprite != null) sprite.spriteName = value;
        }
    }
}

/// <summary>A scroll bar; barSize is the visible fraction, 0 to 1.</summary>
public class UIScrollBar : MonoBehaviour
{
    [SerializeField] float mSize = 1f;
    public float barSize { get => mSize; set => mSize = Mathf.Clamp01(value); }
}

/// <summary>A slider; value is the filled fraction, 0 to 1.</summary>
public class UISlider : MonoBehaviour
{
    [SerializeField] float mValue = 1f;
    public float value { get => mValue; set => mValue = Mathf.Clamp01(value); }
}

/// <summary>A text input field; its value is shown in its label.</summary>
public class UIInput : MonoBehaviour
{
    public UILabel label;
    [SerializeField] string mValue = "";

    public string value
    {
        get => mValue;
        set
        {
            mValue = value ?? "";
            if (label != null) label.text = mValue;
        }
    }
}
