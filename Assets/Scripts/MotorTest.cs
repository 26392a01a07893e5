/*
 * Drives both wheel colliders each frame: holding A or D turns the steer angle at 100 degrees per
 * second, the angle is clamped to plus or minus five degrees, and both wheels are given the fixed
 * torque again on every frame.
 */
using UnityEngine;
using jalriNor.Unity;

public class MotorTest : BaseBehaviour
{
    //转弯速度
    public WheelCollider frontWheelCollider;
    public WheelCollider backWheelCollider;
    public float torque = 10;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey(KeyCode.A))
        {
            frontWheelCollider.steerAngle -= Time.deltaTime * 100;
            backWheelCollider.steerAngle -= Time.deltaTime * 100;
        }
        if (Input.GetKey(KeyCode.D))
        {
            frontWheelCollider.steerAngle += Time.deltaTime * 100;
            backWheelCollider.steerAngle += Time.deltaTime * 100;
        }

        frontWheelCollider.steerAngle = Mathf.Clamp(frontWheelCollider.steerAngle, -5, 5);
        backWheelCollider.steerAngle = Mathf.Clamp(frontWheelCollider.steerAngle, -5, 5);
        frontWheelCollider.motorTorque = torque;
        backWheelCollider.motorTorque = torque;
    }
}
