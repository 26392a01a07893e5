/*
 * Decides what happens while the rider overlaps a traffic car's collider, which Start makes a
 * trigger: the rider crashes, takes an impact, or the car is removed.
 */
using UnityEngine;

public class CarCollisionCheck : BaseBehaviour
{
	Car car;
	Motor motor;
	void Start()
	{
		car=GetComponent<Car>();
		collider.isTrigger=true;
	}
	
	public void OnTriggerStay(Collider other)
	{
		// Only the rider's layer (PlayerMoto) reacts. Police contact always crashes the rider and
		// removes the car.
		if(other.collider.gameObject.layer==(int)FacadeAndroidVariable.CarCollisionType.PlayerMoto)                                              
		{
			if(!car.isPoliceCar)
			{

				motor=other.GetComponent<Motor>();
				// dist is the rider's lead along z. With a car 4 long and a bike 2 long: more than
				// 1 ahead removes the car; otherwise too fast or opposite facing crashes; more
				// than 2.4 behind gives an impact, repeated on each physics step of contact;
				// anything between removes the car.
				float dist=motor.transform.position.z-transformCached.position.z;
				float distX=motor.transform.position.x-transformCached.position.x;
				bool sameDir=Mathf.Approximately(Mathf.Sign(car.transform.forward.z),Mathf.Sign(motor.transform.forward.z));
				if(dist>car.length*0.25f)
				{
					ObjectPoolProvider.Instance.DestroyEx(gameObjectCached);
				}else if(motor.speed.magnitude>GameGlobalData.DEATH_SPEED ||!sameDir )
				{
					TUSingleton<MotorManager>.Singleton.userMotor.motor.CrashResult();
					ObjectPoolProvider.Instance.DestroyEx(gameObjectCached);
				}else if(dist<-(car.length+motor.length)*0.4f)
				{
					TUSingleton<MotorManager>.Singleton.userMotor.motor.ImpactResult();
				}
				else
				{
					ObjectPoolProvider.Instance.DestroyEx(gameObjectCached);
				}
			}
			else
			{

				TUSingleton<MotorManager>.Singleton.userMotor.motor.CrashResult();
				ObjectPoolProvider.Instance.DestroyEx(gameObjectCached);
			}
		}
	
	}
}
