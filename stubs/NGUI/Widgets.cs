// Stand-in for NGUI's widgets and layout components (not NGUI's code): UIWidget, UILabel,
// UISprite, UIAtlas, UIAnchor and UIStretch hold what the game's scripts set and read. Nothing is
// drawn, so no layout is computed from the anchor offset or the stretch size.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
    /// <summary>The text, with NGUI's colour markup ("[FF0000]red[-]") as the game writes it.</summary>
    public string text = "";
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;
    /// <summary>How much of a filled sprite shows, 0 to 1.</summary>
    public float fillAmount = 1f;
}

/// <summary>An atlas of sprites, a component on a Resources prefab.</summary>
public class UIAtlas : MonoBehaviour { }

/// <summary>Keeps an object at a place relative to the screen; relativeOffset is in screen sizes.</summary>
public class UIAnchor : MonoBehaviour
{
    public Vector2 relativeOffset = Vector2.zero;
}

/// <summary>Sizes an object relative to the screen or to its container.</summary>
public class UIStretch : MonoBehaviour
{
    public enum Style { None, Both }

    public Style style = Style.None;
    public Vector2 relativeSize = Vector2.one;
    public Camera uiCamera;
    public GameObject container;
    public bool runOnlyOnce = true;
}
