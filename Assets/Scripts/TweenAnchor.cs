/*
 * Lerps the relativeOffset of the UIAnchor on the same object from from to to. Without a UIAnchor,
 * writes are ignored and reads return zero.
 */
using UnityEngine;

/// <summary>
/// Tween the object's anchor.
/// </summary>
[AddComponentMenu("NGUI/Tween/Tween Anchor")]
public class TweenAnchor : UITweener
{
    public Vector2 from;
    public Vector2 to;

    private UIAnchor anchor;

    void Awake()
    {
        anchor = GetComponent<UIAnchor>(); 
    }

    /// <summary>
    /// For example, factor 0.25 with from (0,0) and to (0.4,0) gives (0.1,0).
    /// </summary>
    protected override void OnUpdate(float factor, bool isFinished) { offset = from * (1f - factor) + to * factor; }

    /// <summary>
    /// Tween's current value.
    /// </summary>
    public Vector2 offset
    {
        get
        {
            if (anchor != null) return anchor.relativeOffset;
            return Vector2.zero;
        }
        set
        {
            if (anchor != null)
            {
                anchor.relativeOffset = value;
            }
        }
    }
}
