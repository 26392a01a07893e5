/*
 * Configures the UIStretch on the same object, adding one if none exists, with style Both. Its
 * relativeSize comes from one of two sources. With Scale on, it is computed so that an element of
 * width by height design pixels keeps its proportions on the real screen. With Scale off, the
 * fixed relativeSize and container are used. Setting Scale applies the configuration again. Awake
 * resets the design resolution to 480 by 800, which overrides inspector values.
 */
using UnityEngine;

/// <summary>
/// 按照我们设定的大小进行适应
/// </summary>
public class UIStretcher : MonoBehaviour
{
    public Camera uiCamera = null;

    private bool scale = true;

    public bool runOnlyOnce = false;

    public enum ScaleType
    {
        Width,
        Height,
        Min,
        Both
    }
    public ScaleType scaleType = ScaleType.Min;

    public int origScreenWidth = 480;

    public int origScreenHeight = 800;

    /// 设定的x，y
    public int width;
    public int height;

    public UIStretch uiStretch;

    public Vector2 relativeSize;

    public GameObject container;

    public bool Scale
    {
        set
        {
            scale = value;
            Set();
        }
        get
        {
            return scale;
        }
    }

    // Use this for initialization

    void Awake()
    {
        origScreenWidth = 480;
        origScreenHeight = 800;
        Set();

        // The component is disabled after the first configuration; the UIStretch also receives
        // runOnlyOnce.
        if (runOnlyOnce)
        {
            this.enabled = false;
        }
    }

    private void Set()
    {
        uiStretch = this.gameObject.GetComponent<UIStretch>();
        if (uiStretch == null)
        {
            uiStretch = this.gameObject.AddComponent<UIStretch>();
        }

        uiStretch.uiCamera = uiCamera;
        uiStretch.style = UIStretch.Style.Both;
        uiStretch.runOnlyOnce = runOnlyOnce;
        if (scale)
        {
            uiStretch.relativeSize = GetRelativeSize();
            // The container is cleared so the computed size is not taken relative to it.
            uiStretch.container = null;
        }
        else
        {
            uiStretch.relativeSize = relativeSize;
            uiStretch.container = container;
        }

    }


    /// <summary>
    /// Turns the design size into fractions of the screen. Width and Height apply the ratio of one
    /// axis to both axes. Both, the default branch, maps each axis on its own ratio.
    /// </summary>
    private Vector2 GetRelativeSize()
    {
        float a = 0f, b = 0f;

        float ratioWidth = Screen.width * 1f / origScreenWidth;
        float ratioHeight = Screen.height * 1f / origScreenHeight;

        if (scaleType == ScaleType.Min)
        {
            // The ratio of the smaller axis wins and is written back into scaleType, so later
            // calls keep this choice even if the screen changes. For example, a 960 by 1000 screen
            // gives ratios of 2 and 1.25, so Height is chosen.
            bool useWidth = ratioWidth < ratioHeight;
            if (useWidth)
            {
                scaleType = ScaleType.Width;
            }
            else
            {
                scaleType = ScaleType.Height;
            }
        }

        switch (scaleType)
        {
            case ScaleType.Width:
                a = width * 1.0f / origScreenWidth;
                b = height * ratioWidth / Screen.height;
                break;
            case ScaleType.Height:
                // Continuing the example, a 240 by 100 element gives a = 240 * 1.25 / 960 = 0.3125
                // and b = 100 / 800 = 0.125. That is 300 by 125 pixels, the same 1.25 scale on
                // both axes.
                a = width * ratioHeight / Screen.width;
                b = height * 1.0f / origScreenHeight;
                break;
            default:
                a = width * 1.0f / origScreenWidth;
                b = height * 1.0f / origScreenHeight;
                break;
        }

        return new Vector2(a, b);
    }
}
