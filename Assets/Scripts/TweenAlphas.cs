/*
 * Cross-fades two lists of sprites. As the tween factor moves from 0 to 1, offset moves from from
 * to to. Sprites in alpha1 take that alpha, and sprites in alpha2 take its complement.
 */
using UnityEngine;

/// <summary>
/// Tween the object's alpha.
/// </summary>

[AddComponentMenu("NGUI/Tween/Tween Alphas")]
public class TweenAlphas : UITweener
{
	public float from = 1f;
	public float to;
    public float dur = 0.9f;

	public float alpha;
    public System.Collections.Generic.List<UISprite> alpha1;
    public System.Collections.Generic.List<UISprite> alpha2;
    
	void Awake()
	{
        // Awake forces ping-pong style and sets the duration to dur, which overrides the inspector
        // settings of the base tweener.
        style = Style.PingPong;
        duration = dur;
	}

	protected override void OnUpdate (float factor, bool isFinished) { offset = from * (1f - factor) + to * factor; }

	/// <summary>
	/// Tween's current value.
	/// </summary>

	public float offset
	{
		get
		{
			return alpha;
		}
		set
		{
			alpha = value;
			for (int i = 0; i < alpha1.Count; ++i)
			{
				alpha1[i].alpha = alpha;
			}
			for (int i = 0; i < alpha2.Count; ++i)
			{
				// For example, alpha 0.3 gives alpha2 sprites 0.7.
				alpha2[i].alpha = 1f-alpha;
			}
		}
	}
}
