/*
 * Enlarges the required UICamera's orthographic size on screens narrower than 480:800 so the
 * standard-width layout stays visible, using the screen size read once in Awake.
 */
using UnityEngine;

[RequireComponent(typeof(UICamera))]
public class UICameraAdjustor : MonoBehaviour
{
    float device_width;
    float device_height;
    float stand_width = 480;
    float stand_height = 800;

    void Awake()
    {
        // Screen size is read only here, so later resolution or orientation changes are not picked
        // up.
        device_width = Screen.width;
        device_height = Screen.height;
        SetCameraSize();
    }

    private void SetCameraSize()
    {
        float standardAspect = stand_width / stand_height;
        float deviceAspect = device_width / device_height;
        // Only screens narrower than 480:800 (0.6) are changed. For 720x1600, deviceAspect is 0.45
        // and the size is 0.6/0.45 ≈ 1.33.
        if (deviceAspect < standardAspect)
        {
            camera.orthographicSize = standardAspect / deviceAspect;

        }
    }

}
