/*
 * Scales a UIStretch's relativeSize by a tweened multiplier and not by absolute values. The size
 * captured in Start is the base, and from and to are factors per axis applied to it.
 */
using UnityEngine;

/// <summary>
/// Tween the object's size.
/// </summary>

[AddComponentMenu("NGUI/Tween/Tween Stretch Relative")]
public class TweenStretchRelative : UITweener
{
    public Vector2 from;
    public Vector2 to;

    public UIStretch stretch;
    public Vector2 origRelativeSize;

    private Vector2 result = new Vector2();
    private Vector2 temp = new Vector2();

    void Start()
    {
        stretch = GetComponent<UIStretch>();
        // Later tweening is relative to this value, so it has to be captured before the first
        // update changes relativeSize.
        origRelativeSize = stretch.relativeSize;
    }

    protected override void OnUpdate(float factor, bool isFinished) 
	{ 
		result = from * (1f - factor) + to * factor;
		// For example, a base of (0.5,0.2) and a lerped result of (2,1) give (1.0,0.2).
		temp.x = result.x * origRelativeSize.x;
		temp.y = result.y * origRelativeSize.y;
		offset = temp; 
	}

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
