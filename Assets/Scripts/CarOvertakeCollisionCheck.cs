/*
 * Reports overtakes from the car's overtake trigger. A rider entering at HIGH_SPEED or more arms
 * it, and leaving still that fast reports an overtake at the rider's position. At most one report
 * per 3 seconds; preTime updates on each armed exit after that gap, even if the rider has slowed.
 */
using UnityEngine;

public class CarOvertakeCollisionCheck : BaseBehaviour
{
	const float intervalTime=3;
	Car car;
	Motor motor;
	bool isWillOvertaked;
	float preTime;

	void Start()
	{
		car=GetComponent<Car>();
		collider.isTrigger=true;
	}

	void OnEnable()
	{
		// Disarmed on each activation so an entry from before does not count.
		isWillOvertaked=false;
	}
	
	public void OnTriggerEnter(Collider other)
	{
		if(other.collider.gameObject.layer==(int)FacadeAndroidVariable.CarCollisionType.PlayerMoto)                                              
		{
			motor=other.GetComponent<Motor>();
			if(motor!=null && motor.speed.magnitude>=GameGlobalData.HIGH_SPEED)
			{
				isWillOvertaked=true;
			}
		}
	}
	public void OnTriggerExit(Collider other)
	{
		if(other.collider.gameObject.layer==(int)FacadeAndroidVariable.CarCollisionType.PlayerMoto && isWillOvertaked&& Time.time>preTime+intervalTime)                                              
		{
			preTime=Time.time;
			motor=other.GetComponent<Motor>();
			if(motor!=null && motor.speed.magnitude>=GameGlobalData.HIGH_SPEED)
			{
				isWillOvertaked=false;
				TUSingleton<MotorManager>.Singleton.userMotor.motor.OvertakeResult(other.transform.position);
			}
		}
	}
}
