// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite) and the assets they name (UIFont, UIAtlas); nothing is drawn.
using UnityEngine;

/// <summary>A UI element's draw state: depth order, alpha and pixel width.</summary>
public class UIWidget : MonoBehaviour
{
    public int depth;
    public float alpha = 1f;
    public int width = 100;
}

/// <summary>A text widget drawn with a bitmap font.</summary>
public class UILabel : UIWidget
{
    public string text = "";
    public UIFont bitmapFont;
}

/// <summary>A widget showing one sprite of an atlas, picked by name.</summary>
public class UISprite : UIWidget
{
    public string spriteName = "";
}

/// <summary>A bitmap font asset (blank placeholder: no glyphs).</summary>
public class UIFont : MonoBehaviour { }

/// <summary>A sprite atlas asset (blank placeholder: no images).</summary>
public class UIAtlas : MonoBehaviour { }
