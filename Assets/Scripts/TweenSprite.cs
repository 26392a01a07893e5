/*
 * Shows from for the first half of the tween and to for the second half.
 */
using UnityEngine;

/// <summary>
/// Switch the sprite halfway through the tween.
/// </summary>

[AddComponentMenu("NGUI/Tween/Tween Sprite")]
public class TweenSprite : UITweener
{
    public UISprite target;
    public string from;
    public string to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        // On finishing, this always leaves to, even if the factor is below 0.5 at that point.
        if (isFinished)
        {
            target.spriteName = to;
            return;
        }

        // Exactly 0.5 already shows to.
        if (factor < 0.5f)
        {
            target.spriteName = from;
        }
        else
        {
            target.spriteName = to;
        }
        
    }
}
