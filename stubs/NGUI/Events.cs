// Stand-in for NGUI's event path (not NGUI's code): EventDelegate lists, UIEventListener,
// UIButton and UICamera. A touch reaches the touched object as the Unity messages OnPress(bool),
// OnClick(), OnDrag(Vector2) and OnHover(bool); UICamera.Press and UICamera.Release are the host's
// side of a touch (Player's tap and press commands, tests).
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback callback;

    public EventDelegate(Callback callback) { this.callback = callback; }

    /// <summary>Makes <paramref name="callback"/> the only entry of the list.</summary>
    public static void Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        list.Add(new EventDelegate(callback));
    }

    /// <summary>Adds <paramref name="callback"/> to the list unless it is there already.</summary>
    public static void Add(List<EventDelegate> list, Callback callback)
    {
        foreach (EventDelegate d in list) if (d.callback == callback) return;
        list.Add(new EventDelegate(callback));
    }

    /// <summary>Runs every entry in order (the list as it was when the run began).</summary>
    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToArray()) d.callback?.Invoke();
    }
}

/// <summary>Passes the touch messages its object receives on to delegates.</summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public BoolDelegate onHover;
    public VectorDelegate onDrag;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
    void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

    /// <summary>The listener on <paramref name="go"/>, added when there is none.</summary>
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        return listener != null ? listener : go.AddComponent<UIEventListener>();
    }
}

/// <summary>A clickable button: a click runs onClick while the button is enabled.</summary>
public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>The component and its collider are enabled; setting it turns the collider on or off.</summary>
    public bool isEnabled
    {
        get { Collider c = collider; return enabled && c != null && c.enabled; }
        set { Collider c = collider; if (c != null) c.enabled = value; }
    }

    void OnClick() { if (isEnabled) EventDelegate.Execute(onClick); }
}

/// <summary>The camera that sends touches to the UI objects it sees.</summary>
[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    /// <summary>Screen position of the last touch, in pixels.</summary>
    public static Vector2 lastTouchPosition;

    /// <summary>How far a touch may move, in pixels, and still click what it pressed.</summary>
    public static float touchClickThreshold = 40f;

    private static readonly List<GameObject> held = new List<GameObject>();
    private static readonly Dictionary<GameObject, Vector2> pressedAt = new Dictionary<GameObject, Vector2>();

    /// <summary>The Camera of the first live UICamera, or null.</summary>
    public static Camera mainCamera
    {
        get { UICamera ui = FindObjectOfType<UICamera>(); return ui != null ? ui.camera : null; }
    }

    /// <summary>Sends the message to <paramref name="go"/> if it is active.</summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Host (stand-in only): a finger goes down on <paramref name="target"/>. It reaches
    /// the target, as a raycast would on a device, only if the target is active and has an enabled
    /// collider; then the target gets OnPress(true). False when the touch hit nothing. The finger
    /// is at <paramref name="at"/> when given, else over the target.</summary>
    public static bool Press(GameObject target, Vector2? at = null)
    {
        if (target == null || !target.activeInHierarchy || target.collider == null || !target.collider.enabled) return false;
        lastTouchPosition = pressedAt[target] = at ?? ScreenPosition(target);
        held.Add(target);
        Notify(target, "OnPress", true);
        return true;
    }

    /// <summary>Host (stand-in only): the finger on <paramref name="target"/> (the last one put
    /// down when null) comes up over the same object: OnPress(false), then OnClick unless it moved
    /// past touchClickThreshold (a drag). False when no such finger is down. The finger comes up at
    /// <paramref name="at"/> when given.</summary>
    public static bool Release(GameObject target = null, Vector2? at = null)
    {
        held.RemoveAll(g => !g);
        if (target == null && held.Count > 0) target = held[held.Count - 1];
        if (target == null || !held.Remove(target)) return false;
        lastTouchPosition = at ?? ScreenPosition(target);
        Notify(target, "OnPress", false);
        if ((lastTouchPosition - pressedAt[target]).magnitude <= touchClickThreshold) Notify(target, "OnClick", null);
        return true;
    }

    /// <summary>Where the object shows on screen: its place under the UI root, from the centre.</summary>
    private static Vector2 ScreenPosition(GameObject go)
    {
        Vector3 p = go.transform.root.InverseTransformPoint(go.transform.position);
        return new Vector2(Screen.width * 0.5f + p.x, Screen.height * 0.5f + p.y);
    }
}
