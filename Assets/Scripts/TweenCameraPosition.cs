/*
 * Tweens the camera's local position in units of the BoxCollider size, with x and y negated, while
 * z is kept. For example, an offset of (0.5, 0) with a collider 4 wide places the camera at x =
 * -2.
 */
using UnityEngine;

/// <summary>
/// Tween the camera's position.
/// </summary>

[RequireComponent(typeof(Camera))]
[RequireComponent(typeof(BoxCollider))]
[AddComponentMenu("NGUI/Tween/Tween Camera Position")]
public class TweenCameraPosition : UITweener
{
	public Camera mCamera;
	public BoxCollider mBoxCollider;

	public Vector3 from;
	public Vector3 to;

	void Awake() 
	{
		mCamera = GetComponent<Camera>();
		mBoxCollider = GetComponent<BoxCollider>();
	}

	protected override void OnUpdate (float factor, bool isFinished) { offset = from*(1f-factor) + to*factor; }

	/// <summary>
	/// Tween's current value.
	/// </summary>

	public Vector3 offset
	{
		get
		{
			if (mCamera != null)
			{
				// Reverses the setter: it divides the negated position by the collider size, so
				// the getter reports the same units the setter takes.
				return new Vector3(-mCamera.transform.localPosition.x / mBoxCollider.size.x, -mCamera.transform.localPosition.y / mBoxCollider.size.y, mCamera.transform.localPosition.z);
			}
			return Vector3.zero;
		}
		set
		{
			if (mCamera != null)
			{
				mCamera.transform.localPosition = new Vector3(
					-value.x*mBoxCollider.size.x,
					-value.y*mBoxCollider.size.y,
					mCamera.transform.localPosition.z);
			}
		}
	}
}
