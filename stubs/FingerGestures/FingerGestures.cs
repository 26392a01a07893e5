// Stand-in for FingerGestures (not its code): the global touch filter and the TBOrbit camera orbit
// component. The host sends no finger gestures, so nothing here turns by itself.
using UnityEngine;

public static class FingerGestures
{
    /// <summary>Says whether a touch at a screen position goes on to the gestures.</summary>
    public delegate bool GlobalTouchFilterDelegate(int fingerIndex, Vector2 position);

    /// <summary>Asked for each touch when set; a false answer keeps the touch from the gestures.</summary>
    public static GlobalTouchFilterDelegate GlobalTouchFilter { get; set; }
}

/// <summary>Orbits its object (the camera rig) by finger drags while enabled.</summary>
public class TBOrbit : MonoBehaviour
{
    /// <summary>Puts the orbit back at <paramref name="angles"/> (euler, world).</summary>
    public void Reset(Vector3 angles) { transform.rotation = Quaternion.Euler(angles); }
}
