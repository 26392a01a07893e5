/*
 * Enlarges a UIStretch slightly while its target object is pressed and restores it on release. The
 * sizes are computed once in Start from the stretch's relativeSize at that moment.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Anchor Button")]
public class UIAnchorButton : MonoBehaviour 
{
	public UIButton btn;
	public GameObject targetGo;
	public UIStretch targetStretch;

	public Vector2 normalSize;
	public Vector2 pressedSize;

	public Vector2 offset = new Vector2(0.015f, 0.025f);


	// Use this for initialization
	void Start()
	{
		if (targetGo == null)
		{
			targetGo = this.gameObject;
		}

		if (targetStretch == null)
		{
			targetStretch = GetComponent<UIStretch>();
		}

        if (targetStretch)
        {
            normalSize = targetStretch.relativeSize;
            // With a normal size of (0.2,0.1) and the default offset (0.015,0.025), the pressed
            // size is (0.203,0.1025).
            pressedSize = normalSize + new Vector2(normalSize.x * offset.x, normalSize.y * offset.y);

            // The press handler is attached only when a UIStretch was found.
            UIEventListener.Get(targetGo).onPress += this.OnGoPress;
        }


		btn = GetComponent<UIButton>();
	}


	public void OnGoPress(GameObject go, bool pressed)
	{
		// While the UIButton component is disabled, presses leave the size unchanged.
		if (btn.enabled == false) return;

		if (pressed)
		{
			targetStretch.relativeSize = pressedSize;
		}
		else
		{
			targetStretch.relativeSize = normalSize;
		}
	}
}
