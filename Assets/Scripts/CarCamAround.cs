using UnityEngine;

[System.Serializable]
public class CarCamAround : MonoBehaviour {

	// The target we are following
	public Transform target ;
	// The distance in the x-z plane to the target
	private float distance ;
	private float heightDamping ;
	private float rotationDamping ;
	
	private Vector3 lastPos;
	private Vector3 currentVelocity;
	
	private float wantedRotationAngle;
	
	public float rot;
	
	public CarCamAround ()
	{
		// The distance in the x-z plane to the target
		distance = 5.0f;
		heightDamping = 2.0f;
		rotationDamping = 3.0f;
		
		lastPos = Vector3.zero;
		currentVelocity = Vector3.zero;
	}

	public virtual void LateUpdate ()
	{
		if (!target)
			return;

		Vector3 velocity = (target.position - lastPos) / Time.deltaTime;
		velocity.y = 0;
		
		lastPos = target.position;
		
		rot += Time.deltaTime;
		
		// The wanted angle starts at -45 and falls 30 degrees per second of rot, so after 3 s it
		// is -135.
		wantedRotationAngle = -45 - rot *30;
		
		float desiredHeight = 1.25f;	
		
		// Damp the rotation around the y-axis
		float currentAngle = transform.eulerAngles.y;

		float currentHeight = transform.position.y;
		
		// LerpAngle takes the shortest way across the 360 wrap, so the unbounded rot never swings
		// the camera the long way round.
		currentAngle = Mathf.LerpAngle(currentAngle, wantedRotationAngle, rotationDamping* Time.deltaTime);

		// Damp the height
		currentHeight = Mathf.Lerp(currentHeight, desiredHeight, heightDamping * Time.deltaTime);
		
		// Convert the angle into a rotation
		Quaternion currentRotation = Quaternion.Euler(0, currentAngle, 0);
		
		// Set the position of the camera on the x-z plane to:
		// distance meters behind the target
		Vector3 v_camera_pos = target.position;
		
		v_camera_pos -= currentRotation * Vector3.forward * distance;
		
		// Set the height of the camera
		v_camera_pos.y = currentHeight;
		// Vector3.Lerp clamps t to 1, so from 0.1 s frames on the camera snaps.
		transform.position = Vector3.Lerp(transform.position, v_camera_pos, Time.deltaTime * 10);
		
		// Always look at the target	  
		Vector3 v_look_pos = target.position;
		
		// Aims at y = 0, not at the target's own height.
		v_look_pos.y = 0;
		
		transform.LookAt(v_look_pos);
	}
}
