/*
 * Moves a vehicle along the road with raycasts. BoundaryCheck box-casts sideways for walls and
 * pushes the vehicle along them. MoveAuto turns the vehicle to run along a layer-11 surface to its
 * right and works out its lane. Move snaps the vehicle onto layer-15 ground and advances it by one
 * step. Step sizes use Time.fixedDeltaTime and GameControllor.globalSpeedScale, and mileage adds
 * up each step's length.
 */
using UnityEngine;
using wh.Utility;
using jalriNor.Unity;
public class Vehicle : BaseBehaviour
{
    public float width = 0;
    public float length = 0;
    public float speedMax = 0;
    public Vector3 speed = Vector3.zero;
    public float mileage = 0;
    public int hitBoundaryRes = 0;
    public int hitBoundaryLayer = 0;
    public float disRight = 0;
    public int mLandIndex = 0;
    public int landIndex
    {
        get
        {
            // The computed lane can fall outside 0 to 3, so it is clamped here.
            return Mathf.Clamp(mLandIndex,0,3);
        }
    }

    public RaycastHit boundaryHit;
    public RaycastHit hit;
    Vector3 preAngel;
    protected void BoundaryCheck(int mask)
    {
        // Casts start half the width above the pivot, along the vehicle's up.
        Vector3 center = transformCached.position + transformCached.up * width * 0.5f;
        float distance = width * 0.6f;

        // The right side is tested first: a hit there gives 1, a hit on the left gives -1, and no
        // hit gives 0. Only one side is reported per call.
        if (MonoUtility.BoxCast(center, transformCached.forward, length, transformCached.right, distance, out boundaryHit, mask))
        {
            hitBoundaryRes = 1;
            hitBoundaryLayer = boundaryHit.collider.gameObject.layer;
        }
        else if (MonoUtility.BoxCast(center, transformCached.forward, length, -transformCached.right, distance, out boundaryHit, mask))
        {
            hitBoundaryRes = -1;
            hitBoundaryLayer = boundaryHit.collider.gameObject.layer;
        }
        else
        {
            hitBoundaryRes = 0;
            hitBoundaryLayer = 0;
        }

        BoundaryCheckResult();
    }

    protected virtual void BoundaryCheckResult()
    {
        // A hit on layer 0 is treated as no hit.
        if (hitBoundaryRes != 0 && hitBoundaryLayer != 0)
        {
            // Turning the wall normal 90 degrees about up, signed by the side, points it along the
            // wall. The offset is one step along that direction minus one step along the current
            // heading, both flattened to the ground plane.
            Vector3 speedNormal = Quaternion.AngleAxis(hitBoundaryRes * 90, transformCached.up) * boundaryHit.normal;
            speedNormal.y = 0;
            Vector3 motorSpeed = speed.normalized;
            motorSpeed.y = 0;
            Vector3 disPos = (speedNormal - motorSpeed) * speed.magnitude * Time.fixedDeltaTime * TUSingleton<GameControllor>.Singleton.globalSpeedScale;
            transformCached.position += disPos;
        }
    }

    protected void MoveAuto()
    {
        Vector3 angle = transformCached.eulerAngles;

        Vector3 center = transformCached.position + transformCached.up * width * 0.5f;
        if (MonoUtility.RayCast(center, transformCached.right, 30, out hit, 1 << 11))
        {
            disRight = Vector3.Dot(hit.point - transformCached.position, transformCached.right.normalized);
            // Lanes are 3.38 units wide, counted from the surface. A distance of 5 gives
            // ceil(1.48) = 2, so lane 2; a distance of 12 gives ceil(3.55) = 4, so lane 0.
            mLandIndex = (4 - Mathf.CeilToInt(Mathf.Abs(disRight) / 3.38f));

            float angleZ = Mathf.Atan2(hit.normal.x, hit.normal.z);
            // atan2(x, z) is the yaw of the hit normal, and adding 90 degrees turns forward so it
            // runs perpendicular to the normal.
            angle.y = 90 + angleZ * Mathf.Rad2Deg;
        }

        transformCached.rotation = Quaternion.Euler(angle);
        Move();
    }

    protected void MoveManual()
    {
        Move();
    }

    void Move()
    {
        Vector3 angle = transformCached.eulerAngles;

        Vector3 center = transformCached.position + transformCached.up * width * 0.5f;
        if (MonoUtility.RayCast(center, -transformCached.up, 100f, out hit, 1 << 15))
        {
            // Pitch comes from the ground normal. The sign of forward.z keeps the angle correct
            // for vehicles heading toward negative z.
            float angleX = Mathf.Atan2(hit.normal.y, hit.normal.z * Mathf.Sign(transformCached.forward.z));

            angle.x = 90 - angleX * Mathf.Rad2Deg;
            Vector3 hitPoint = transformCached.position;
            hitPoint.y = hit.point.y;
            transformCached.position = hitPoint;
        }
        else
        {
			// With no ground within 100 units, a Motorcycle-layer object goes back to the pool,
			// and any other object is lifted one unit and stepped forward.
			if (gameObjectCached.layer == (int)Layers.Motorcycle)
			{
				ObjectPoolProvider.Instance.DestroyEx(gameObjectCached);
			}
			else
			{
            	transformCached.position += transformCached.up + StepMove();
			}
        }

        transformCached.rotation = Quaternion.Euler(angle);
        Vector3 disPos = StepMove();
        transformCached.position += disPos;

        // Mileage adds the length of each step, not the change in straight-line distance.
        mileage += disPos.magnitude;
    }

    protected Vector3 StepMove()
    {
        return speed * Time.fixedDeltaTime * TUSingleton<GameControllor>.Singleton.globalSpeedScale;
    }
}
