/*
 * Routes NGUI click, press, hover and drag events on its own GameObject to a shared action handler
 * and to optional per-instance delegates. Awake subscribes four handlers on the object's
 * UIEventListener. Each handler returns at once while the static sIsEnable flag is false, so that
 * one flag switches input off for every instance. Clicks also share the static sLastTime, so
 * throttling works across all instances. Press and drag go to the UIActionHandler singleton before
 * the local delegates run.
 */
using UnityEngine;
using jalriNor.UI;
using jalriNor.Unity;

public class NGUIClick : jalriNor.UI.UIEvent
{
    public delegate void OnClick(GameObject go, object obj);
    public static float sLastTime = 0f;

    public static bool sIsEnable = true;

    public object obj;

    public event OnClick onClick;
    public UIEventListener.VoidDelegate onOriginClick;
    public UIEventListener.BoolDelegate onPress;
    public UIEventListener.BoolDelegate onHover;
    public UIEventListener.VectorDelegate onDrag;

    void Awake()
    {
        UIEventListener.Get (gameObject).onClick += this.OnButtonClick;
        
        UIEventListener.Get (gameObject).onPress += this.OnButtonPressed;
        
        UIEventListener.Get (gameObject).onDrag += this.OnButtonDrag;
        
        UIEventListener.Get (gameObject).onHover += this.OnButtonHover;
    }
    
    void OnButtonClick( GameObject button )
    {
        if(!sIsEnable)return;
		
		// A click within 0.1 seconds of the last accepted click on any instance is dropped. For
		// example, clicks at 5.00 s and 5.05 s accept only the first.
		if(Time.realtimeSinceStartup - sLastTime > 0.1f)
		{
	        sLastTime = Time.realtimeSinceStartup;
	        
	        DoAction();
	        
	        if(onClick != null)
	        {
	            onClick(gameObject, obj);
	        }

            if (onOriginClick != null)
            {
                onOriginClick(gameObject);
            }
		}
    }

    void OnButtonPressed( GameObject button, bool state )
    {
        if (!sIsEnable) return;

		SingletonScript<UIActionHandler>.Instance.HandlePressed(button, state);

		if(onPress != null)
		{
			onPress(button, state);
		}
    }

    void OnButtonHover( GameObject button, bool state )
    {
        if (!sIsEnable) return;

		if(onHover != null)
		{
			onHover(button, state);
		}
    }

    void OnButtonDrag( GameObject go, Vector2 drag )
    {
        if (!sIsEnable) return;

		SingletonScript<UIActionHandler>.Instance.HandleDrag(go, drag);

		if(onDrag != null)
		{
			onDrag(go, drag);
		}
    }
    
    /// <summary>
    /// Only the onClick event is cleared; onOriginClick, onPress, onHover and onDrag keep their
    /// subscribers.
    /// </summary>
    public void ClearListener()
    {
        onClick = null;
    }
}
