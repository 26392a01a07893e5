/*
 * Lerps the relativeSize of the UIStretch on the same object directly from from to to. Without a
 * UIStretch, writes are ignored and reads return zero.
 */
using UnityEngine;

/// <summary>
/// Tween the object's size.
/// </summary>

[AddComponentMenu("NGUI/Tween/Tween Stretch")]
public class TweenStretch : UITweener
{
    public Vector2 from;
    public Vector2 to;

    private UIStretch stretch;

    void Awake()
    {
        stretch = GetComponent<UIStretch>();
    }

    /// <summary>
    /// For example, from (0.2,0.2) to (0.6,0.2) at factor 0.5 gives (0.4,0.2).
    /// </summary>
    protected override void OnUpdate(float factor, bool isFinished) { offset = from * (1f - factor) + to * factor; }

    /// <summary>
    /// Tween's current value.
    /// </summary>

    public Vector2 offset
    {
        get
        {
            if (stretch != null)
            {
                return stretch.relativeSize;
            }
            return Vector2.zero;
        }
        set
        {
            if (stretch != null)
            {
                stretch.relativeSize = value;
            }
        }
    }
}
