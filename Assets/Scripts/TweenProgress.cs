/*
 * Lerps the fillAmount of the UISprite on the same object. Without a sprite, writes are ignored
 * and reads return 0.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Tween Progress")]
public class TweenProgress : UITweener
{
	public float from;
	public float to;

    private UISprite sprite;

    void Awake()
    {
        sprite = GetComponent<UISprite>();
    }

    protected override void OnUpdate(float factor, bool isFinished) { offset = from * (1f - factor) + to * factor; }

	/// <summary>
	/// Tween's current value.
	/// </summary>

	public float offset
	{
		get
		{
			if (sprite != null)
			{
                return sprite.fillAmount;
			}
			return 0f;
		}
		set
		{
			if (sprite != null)
			{
                sprite.fillAmount = value;
			}
		}
	}
}
