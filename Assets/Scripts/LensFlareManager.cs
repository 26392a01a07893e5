/*
 * Sets a LensFlare's brightness from the main camera's yaw: it is off below r1 or above r4, ramps
 * up linearly from r1 to r2, stays at lightV from r2 to r3 and ramps down from r3 to r4. With the
 * defaults, a yaw of 75 gives 1 × (75 − 60) / 30 = 0.5. The camera is taken in Start, so Update
 * relies on Camera.main existing by then.
 */
using UnityEngine;

public class LensFlareManager : MonoBehaviour {

    public Camera camera;
    public bool isReversed;

    public float r1 = 60;
    public float r2 = 90;
    public float r3 = 270;
    public float r4 = 300;

    public float lightV = 1;
	// Use this for initialization
	void Start () {
        camera = Camera.main;
	}
	
	// Update is called once per frame
	void Update () {
        float curAngle = camera.transform.eulerAngles.y;
        // isReversed swaps full and off, and turns the ramps round with them.
        if (curAngle < r1 || curAngle > r4)
        {
            if (!isReversed)
            {
                gameObject.GetComponent<LensFlare>().brightness = 0;
            }
            else
            {
                gameObject.GetComponent<LensFlare>().brightness = lightV;
            }
            return;
        }
        if (curAngle < r2)
        {
            gameObject.GetComponent<LensFlare>().brightness = lightV * (isReversed ? r2 - curAngle : curAngle - r1) / (r2 - r1);
            return;
        }
        if (curAngle > r3)
        {
            gameObject.GetComponent<LensFlare>().brightness = lightV * (isReversed ? curAngle - r3 : r4 - curAngle) / (r4 - r3);
            return;
        }
        if (!isReversed)
        {
            gameObject.GetComponent<LensFlare>().brightness = lightV;
        }
        else
        {
            gameObject.GetComponent<LensFlare>().brightness = 0;
        }
	}
}
