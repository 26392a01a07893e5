using UnityEngine;
using jalriNor.Unity;

/// <summary>
/// Keeps a wheel mesh on the ground below its collider.
/// </summary>
public class FollowCollider : BaseBehaviour
{    
    public WheelCollider collider;
    RaycastHit hit;
    void Update()
    {
        // The ray runs down the collider's own axis and reaches radius plus suspension travel, so
        // hits beyond full extension count as airborne.
        if (Physics.Raycast(collider.transform.position, -collider.transform.up, out hit, collider.radius + collider.suspensionDistance))
        {
            transformCached.position = hit.point + collider.transform.up * collider.radius;
        }
        else
        {
            // Airborne: hang the wheel at full suspension travel along the collider's down axis.
            transformCached.position = collider.transform.position - collider.transform.up * collider.suspensionDistance;
        }
    }
}
