/*
 * Tweens the inverse of the camera's orthographic size, so offset acts as a zoom factor. For
 * example, from 0.5 to 1 takes the size from 2 to 1. Halfway, offset 0.75 gives a size of about
 * 1.33, not 1.5.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Tween Camera Scale")]
[RequireComponent(typeof(Camera))]
public class TweenCameraScale : UITweener
{
    public Camera mCamera;
    public float from;
    public float to;

    void Awake()
    {
        mCamera = GetComponent<Camera>();
    }

    protected override void OnUpdate(float factor, bool isFinished) { offset = from * (1f - factor) + to * factor; }

    /// <summary>
    /// Tween's current value.
    /// </summary>
    public float offset
    {
        get
        {
            if (mCamera != null)
            {
                // A non-positive size reads as 0.
                if (mCamera.orthographicSize > 0)
                {
                    return 1f/mCamera.orthographicSize;
                }
                else
                {
                    return 0;
                }
            }
            return 0;
        }
        set
        {
            if (mCamera != null)
            {
                // Zero or a negative offset sets the size to 0, and the division is never reached.
                if (value > 0)
                {
                    mCamera.orthographicSize = 1 / value;
                }
                else
                {
                    mCamera.orthographicSize = 0;
                }
            }
        }
    }
}
