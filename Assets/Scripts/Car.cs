/*
 * Drives one traffic car: it keeps pace with vehicles ahead, changes lanes on a timer and, as a
 * police car, chases the rider with siren and flashing lights. Update resets the speed vector to
 * the lane's base speed, spins the wheels and runs the catch-up task. FixedUpdate then adjusts
 * that speed in SpeedCheck, runs the lane-change state machine, which moves the car by MoveManual
 * or MoveAuto, and calls BoundaryCheck. OnEnable and OnDisable start and stop the repeating light
 * timers and clear per-activation state.
 */
using UnityEngine;
using System.Collections.Generic;
using wh.Utility;

public class Car : Vehicle
{
    /// <summary>
    /// Distances in world units: the look-ahead of the forward and side casts, the width of the
    /// slow-down zone, and the gap kept on top of half the two cars' lengths.
    /// </summary>
    const float DETECT_LENGHT = 20;
    const float SLOW_LENGHT = 10;
    const float SAFE_LENGHT = 5;
    const float SPEED_MAX = 60.0f;
    /// <summary>
    /// Yaw rate in degrees per second while turning during a lane change; ACCELERATE_FACTOR is the
    /// speed change per second in its first and last phases.
    /// </summary>
    const float LAND_ANGEL_FACTOR = 15;
    const float ACCELERATE_FACTOR = 80;

    Transform wheelFrontTsf;
    Transform wheelBackTsf; 
    Transform wheelMidTsf;
    Transform carBodyTsf;
    Transform corneringLamp_L;
    Transform corneringLamp_R;
    Transform indicatorLamp;
    Transform warningLight_red;
    Transform warningLight_blue;
    GameObject targetCarFlag;

    public bool isPlay;
    public int landChangeDir = 0;
    bool isLandChange = false;
    /// <summary>
    /// landChangeTriggerTime is when the wait for the next lane-change attempt began;
    /// landChangeTime is when the running change began.
    /// </summary>
    float landChangeTriggerTime;
    float landChangeTime;

    bool isNextLandChangeTrigger = true;
    /// <summary>
    /// Seconds to wait between attempts, replaced in Start; landChangeDelayTime is the full length
    /// of one change.
    /// </summary>
    float landChangeTriggerDelayTime = 20;
    float landChangeDelayTime = 2.5f;
    bool isWarningLightOn;
    public bool isPoliceCar;
    private bool isMeetPlayer;
    public string iconName = string.Empty;
    public bool isTargetCar;
    private bool startTargetTask;
    /// <summary>
    /// For a target car, the catch-up task starts once it is less than targetDistance ahead of the
    /// rider, and targetTime is the seconds allowed.
    /// </summary>
    public float targetDistance;
    public float targetTime;
    RaycastHit hit;
    Transform rayTsf;    
    private AudioSource policeAudio;
    private InGamePage ingamePage;
    /// <summary>
    /// Distinct body materials, tinted with the time-of-day light colour.
    /// </summary>
    private List<Material> mats=new List<Material>();

    void Awake()
    {
         // Wheel, lamp and indicator lookups may come back null and are checked before use; the
         // flag child, Ray and OvertakeCollider are used unchecked, so the prefab must contain
         // them.
         wheelFrontTsf=transformCached.FindChild("Body/Chelun_front");
         wheelBackTsf=transformCached.FindChild("Body/Chelun_back");
         wheelMidTsf=transformCached.FindChild("Body/Chelun_mid");
         carBodyTsf=transformCached.FindChild("Body");
         corneringLamp_L=transformCached.FindChild("Light_Back/light_left");
         corneringLamp_R=transformCached.FindChild("Light_Back/light_right");
         indicatorLamp=transformCached.FindChild("Indicator");
         targetCarFlag=transformCached.FindChild("biaozhi").gameObject;
        if(corneringLamp_L)
            MonoUtility.AddComponent<CarLight>(corneringLamp_L.gameObject);
        if(corneringLamp_R)
            MonoUtility.AddComponent<CarLight>(corneringLamp_R.gameObject);

        rayTsf=transformCached.FindChild("Ray");
        
        speedMax = SPEED_MAX;
      
        // Instantiate names each copy after its prefab plus "(Clone)", so only copies of a prefab
        // named Police count as police cars.
        isPoliceCar=gameObjectCached.name.Equals("Police(Clone)");
        if(isPoliceCar)
        {
            warningLight_red=transformCached.FindChild("warningLight/light_red");
            warningLight_blue=transformCached.FindChild("warningLight/light_blue");
        }
        policeAudio=gameObjectCached.AddComponent<AudioSource>();
        MonoUtility.AddComponent<CarCollisionCheck>(gameObjectCached);
		MonoUtility.AddComponent<CarOvertakeCollisionCheck>(transformCached.FindChild("OvertakeCollider").gameObject);
    }
    void Start()
    {
        if(isPoliceCar)
            landChangeTriggerDelayTime=1;
        else
        {
            // The int overload of Random.Range excludes 6, so ordinary cars wait 10, 20, 30, 40 or
            // 50 seconds, while police cars retry every second.
            landChangeTriggerDelayTime=UnityEngine.Random.Range(1,6)*10;
        }
        if(!AndroidManager.Instance.IsLowPhone())
        {
			Renderer[] rds=carBodyTsf.GetComponentsInChildren<Renderer>();
			for(int i=0;i<rds.Length;i++)
			{
				Material m=rds[i].GetMaterial();
				if(!mats.Contains(m))
					mats.Add(m);
			}
            FreshMaterials();
        }
    }

    /// <summary>
    /// Runs only from Start, so the tint matches the light colour at the moment the car starts.
    /// </summary>
    void FreshMaterials()
    {
        for(int i=0;i<mats.Count;i++)
        {
            mats[i].SetColor("_Color",TUSingleton<TimeOfDayControllor>.Singleton.GetLightColor());
        }
    }

    void OnEnable()
    {
        // Restarting the wait here makes a re-enabled car wait a full delay before its next lane
        // change.
        landChangeTriggerTime=Time.time;
        isPlay = true;
        isLandChange=false;
        isNextLandChangeTrigger=true;
        CorneringLampOff();
        targetCarFlag.SetActiveRecursively(false);
        if(!AndroidManager.Instance.IsLowPhone())
        {
            if(isPoliceCar){
                // Low-end phones skip the flashing and indicator timers, and OnDisable cancels
                // them under the same test.
                InvokeRepeating("WarningLight",0.0f,0.5f);
            }
            InvokeRepeating("IndicatorLamp",0.0f,1.1f);
        }
        
    }
   
    void OnDisable()
    {
        if(isTargetCar && startTargetTask)
        {
            if (TTUIPage.GetPageInstance<InGamePage>() != null)
            {
                ingamePage.CatchUpCarShow(false,false,string.Empty);
            }
            StopTimer();
        }
        if(isPoliceCar)
        {
            if (TUSingleton<AudioManager>.Singleton)TUSingleton<AudioManager>.Singleton.Stop(policeAudio);
            if(!AndroidManager.Instance.IsLowPhone())
            {
                CancelInvoke("WarningLight");
            }
        }
        if(!AndroidManager.Instance.IsLowPhone())
        {
            CancelInvoke("IndicatorLamp");
        }

    }

    void FixedUpdate()
    {
        // ingamePage is filled in by Update, so no physics step moves the car until an Update has
        // found the in-game page; the game state must also be other than None.
        if (!isPlay||ingamePage==null
            ||TUSingleton<MotorManager>.Singleton.userMotor.motor==null
            ||TUSingleton<GameControllor>.Singleton.gameState== GameState.None)
        {
            return;
        }
        SpeedCheck();
        LandChangeCheck();
        BoundaryCheck(7680);
    }

    void Update()
    {
        if(ingamePage==null)
        {
            ingamePage=TTUIPage.GetPageInstance<InGamePage>();
        }

        if (!isPlay||ingamePage==null
            ||TUSingleton<MotorManager>.Singleton.userMotor.motor==null
            ||TUSingleton<GameControllor>.Singleton.gameState== GameState.None)
        {
            return;
        }
        // Every frame speed restarts at the lane's base speed along the car's facing, and the
        // FixedUpdate steps adjust this vector.
        speed = TUGlobalSingleton<GameGlobalData>.Singleton.landSpeedArr[landIndex] * transformCached.forward;
        
        TargetCarCheck();
        WheelRoate();
    }
    
    void WheelRoate()
    {
        // The turn per frame is deltaTime × speed × 300, so the wheels spin in proportion to the
        // car's speed.
        const float spinFactor=300;
        if(wheelFrontTsf)
            wheelFrontTsf.RotateAround(wheelFrontTsf.right,Time.deltaTime*speed.magnitude*spinFactor);
        if(wheelBackTsf)
            wheelBackTsf.RotateAround(wheelBackTsf.right,Time.deltaTime*speed.magnitude*spinFactor);
        if(wheelMidTsf)
            wheelMidTsf.RotateAround(wheelMidTsf.right,Time.deltaTime*speed.magnitude*spinFactor);
    }
     void TargetCarCheck()
    {
        if(!isTargetCar)return;

        // dist is the car's lead over the rider along world z. Below 1 the rider has caught it:
        // flag hidden, +100 tip, timer stopped, and 100 cash in CAREER mode. StopTimer clears
        // isTargetCar, so this runs once.
        float dist=transformCached.position.z-TUSingleton<MotorManager>.Singleton.userMotor.motor.transformCached.position.z;
        if(dist<1)
        {
            targetCarFlag.SetActiveRecursively(false);
            ingamePage.CatchUpCarShow(false, true,string.Empty);
            ingamePage.OvertakeTip("Bonus",string.Format("+{0}", 100));
            StopTimer();
            if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("CAREER"))
            {
                TUSingleton<GameControllor>.Singleton.catchCarCash+= 100;
            }
		}
        else if(dist>=1 && dist< targetDistance)
        {
            // startTargetTask makes the task start once. For example, with targetDistance 50 it
            // starts on the first frame the car is 1 to 50 units ahead. If the CarTask timer
            // completes first, the flag and display are cleared and StopTimer ends the task.
            if (startTargetTask)return;
            startTargetTask = true;
            targetCarFlag.SetActiveRecursively(true);
            ingamePage.CatchUpCarShow(true, false, iconName, targetTime);

            TUSingleton<SmartTimer>.Singleton.SubscribePool(SmartTimer.TimerName.CarTask,targetTime).OnComplete(() =>
            {
                targetCarFlag.SetActiveRecursively(false);
                ingamePage.CatchUpCarShow(false, false,string.Empty);
                StopTimer();
            }).Start();
        }

    }
    void StopTimer()
    {
        // Clearing both flags makes TargetCarCheck and OnDisable skip this car from then on.
        isTargetCar = false;
        startTargetTask = false;
        TUSingleton<SmartTimer>.Singleton.Reset(SmartTimer.TimerName.CarTask);
    }
    void SpeedCheck()
    {
        // Casts forward from the Ray child for up to 20 units against mask 1536.
        if(MonoUtility.BoxCast(rayTsf.position,transformCached.right,width,transformCached.forward,DETECT_LENGHT,out hit,1536))
        {
            Transform target=hit.collider.transform;
            // Only a vehicle whose forward z has the same sign is followed; oncoming traffic is
            // ignored here.
            bool sameDir=Mathf.Approximately(Mathf.Sign(transformCached.forward.z),Mathf.Sign(hit.collider.transform.forward.z));
            if (sameDir)
            {
                float dist=Vector3.Distance(transformCached.position,target.position);
                Vehicle vh=target.GetComponent<Vehicle>();
                // Worked gap: centres 16 apart and both cars 4 long give 16 − 4 − 5 = 7, so speed
                // moves 1 − 7/10 = 30% of the way to the leader's velocity. The hit object must
                // carry a Vehicle component.
                float space=dist- (length + vh.length) *0.5f -SAFE_LENGHT;
                // For 0 < space < 10 the car blends toward the leader's velocity, the more the
                // nearer, half way at space 5. At 10 or more it gains a little speed, and at 0 or
                // less it copies the leader.
                if(space>0 && space< SLOW_LENGHT)
                {
                    speed += (1-space/ SLOW_LENGHT)*(vh.speed-speed);
                }else if(space>= SAFE_LENGHT)
                {
                    speed += Time.fixedDeltaTime*transformCached.forward;
                }
                else
                {
                    speed = vh.speed;
                }
            }
        }
        else
        {
            Vector3 speedDes=speedMax*transformCached.forward;
            if(isPoliceCar)
            {
                TUSingleton<AudioManager>.Singleton.PlaySoundSingleton(policeAudio,"fx_police",true,true,1,1);
                Vector3 dir=TUSingleton<MotorManager>.Singleton.userMotor.motor.transformCached.position-transformCached.position;
                // distZ above zero means the rider is ahead along this car's facing.
                float distZ=Vector3.Dot(transformCached.forward,dir);
                if(!isLandChange)
                {
                    if(distZ>0)speedDes=TUSingleton<MotorManager>.Singleton.userMotor.motor.speed*0.5f; //减速
                    else speedDes=TUSingleton<MotorManager>.Singleton.userMotor.motor.speed*1.5f; //加速
                }
                
            }
            if(!isLandChange)
            {
                // Only speedDes's magnitude counts: speed gains (target − current) ×
                // fixedDeltaTime along the facing, e.g. 40 toward 60 with a 0.02 s step adds 0.4.
                // The step is skipped during a lane change, leaving the phase accelerations alone.
                speed +=  (speedDes.magnitude - speed.magnitude) *transformCached.forward*Time.fixedDeltaTime;
            }
         

        }
    }

    void LandChangeCheck()
    {
        if(!isLandChange)
        {
            // When idle and the wait expires, a side is picked; with no side chosen the wait
            // restarts, otherwise the change begins now.
            if(isNextLandChangeTrigger)
            {
                if(Time.time>landChangeTriggerTime+landChangeTriggerDelayTime)
                {  
                    isNextLandChangeTrigger=false;
                    LandChangeDirection();
                    if(landChangeDir==0)
                    {
                        isNextLandChangeTrigger=true;
                        landChangeTriggerTime=Time.time;
                    }
                    else
                    {
                        isLandChange=true;
                        landChangeTime=Time.time;
                    }
                }
            }
        }else{
           
            // A change in progress is re-checked each step and ends early if the side being
            // entered is blocked; a police car also stops once its disRight is within 0.1 of the
            // rider's.
            isLandChange=IsLandChange();
            if(isPoliceCar)
            {
                float mRight= TUSingleton<MotorManager>.Singleton.userMotor.motor.disRight;
                float distR=disRight-mRight;
                if(Mathf.Abs(distR)<0.1f)
                {
                    isLandChange=false;
                }
            }
            // With landChangeDelayTime 2.5 the phases are: accelerate for 0–0.5 s, turn toward the
            // lane for 0.5–1.25 s, turn back for 1.25–2.0 s, slow for 2.0–2.5 s, then end. At 15
            // degrees per second for 0.75 s each way, that is about 11.25 degrees out and back.
            if(Time.time>landChangeTime+landChangeDelayTime)
            {
                isLandChange=false;
            }else if(Time.time< landChangeTime +landChangeDelayTime*0.2f){  //加速
                speed+=transformCached.forward*Time.fixedDeltaTime*ACCELERATE_FACTOR;
            }else if(Time.time< landChangeTime +landChangeDelayTime*0.5f){  //正转角度
                LandRotate(true);
            }else if(Time.time< landChangeTime +landChangeDelayTime*0.8f){ //反转角度
                LandRotate(false);
            }else{  //减速
                 speed-=transformCached.forward*Time.fixedDeltaTime*ACCELERATE_FACTOR;
            }
            // Any end, early or timed, switches the lamps off and restarts the wait.
            if(isLandChange==false){
                CorneringLampOff();
                isNextLandChangeTrigger=true;
                landChangeTriggerTime=Time.time;
            }
        }
        
        if(isLandChange){
            MoveManual();
        }else{
            MoveAuto();
        }

    }
    
    /// <summary>
    /// Adds or removes landChangeDir × fixedDeltaTime × 15 degrees of yaw, so the sign of
    /// landChangeDir sets the turn direction.
    /// </summary>
    void LandRotate(bool forward=true)
    {
        Vector3 euler=transformCached.eulerAngles;
        if(forward)
        {
            euler+=Vector3.up*landChangeDir*Time.fixedDeltaTime*LAND_ANGEL_FACTOR;
        }else{
            euler-=Vector3.up*landChangeDir*Time.fixedDeltaTime*LAND_ANGEL_FACTOR;

        }
        transformCached.rotation= Quaternion.Euler(euler);
    }

    void LandChangeDirection()
    {
        Vector3 raypos=rayTsf.position;
        
        RaycastHit hitR, hitL;
        int mask=7680;
        // A hit within 3.38 on a side blocks it. If exactly one side is free, the car goes there;
        // 1 is right, -1 is left, and with both sides blocked it stays in its lane (0).
        bool existR=MonoUtility.BoxCast(raypos,transformCached.forward,length,transformCached.right,3.38f,out hit,mask);
        bool existL=MonoUtility.BoxCast(raypos,transformCached.forward,length,-transformCached.right,3.38f,out hit,mask);
        if (!existR && existL)
        {
            landChangeDir=1;
        }else if(!existL && existR){
            landChangeDir=-1;
        }else if(!existL && !existR)
        {
            // With both sides free, longer casts up to 20 units decide: a non-police car heads for
            // the side whose hit is farther, and equal distances mean no change.
            MonoUtility.BoxCast(raypos,transformCached.forward,length,transformCached.right,DETECT_LENGHT,out hitR  , mask);
            MonoUtility.BoxCast(raypos,transformCached.forward,length,-transformCached.right,DETECT_LENGHT,out hitL , mask);

            float distR=Vector3.Distance(hitR.point, raypos);
            float distL=Vector3.Distance(hitL.point, raypos);
			if(isPoliceCar)
			{
				Vector3 dir=TUSingleton<MotorManager>.Singleton.userMotor.motor.transformCached.position-transformCached.position;
				// The cross product's y is positive when the rider is to the right of this car's
				// facing, so the police car moves toward the rider's side.
				Vector3 rel=Vector3.Cross(transformCached.forward,dir);
				if(rel.y>0){
					landChangeDir=1;
				}else if(rel.y<0){
					landChangeDir=-1;
				}else{
					landChangeDir=0;
				}
			}
			else if (distR > distL)
			{
				landChangeDir=1;
			}else if (distR < distL)
			{
				landChangeDir=-1;
			}
			else
			{
				landChangeDir=0;
			}
		}else{
			landChangeDir=0;
		}
       // A chosen side turns on its cornering lamp, which its CarLight then blinks.
       if(landChangeDir!=0)
        {
            CorneringLampOn(landChangeDir);
        }
    }

    /// <summary>
    /// Returns false only when something lies within 0.6 widths on the side being entered, e.g. 1.2
    /// for width 2; with landChangeDir 0 it always returns true.
    /// </summary>
    bool IsLandChange()
    {
        Vector3 raypos=rayTsf.position;
        float distW=width*0.6f;
        int mask=7680;
        if(landChangeDir==1)
        {
            if(MonoUtility.BoxCast(raypos,transformCached.forward,length,transformCached.right,distW,out hit,mask))return false;
        }else if (landChangeDir==-1)
        {
            if(MonoUtility.BoxCast(raypos,transformCached.forward,length,-transformCached.right,distW,out hit,mask))return false;
        }
        return true;
    }
    void CorneringLampOn(int dir)
    {
        if(dir==1){
            if(corneringLamp_R)corneringLamp_R.gameObject.SetActiveRecursively(true);
        }else if(dir==-1){
            if(corneringLamp_L)corneringLamp_L.gameObject.SetActiveRecursively(true);
        }
        
    }
    void CorneringLampOff()
    {
        // Does nothing unless both lamps exist.
        if(corneringLamp_L && corneringLamp_R)
        {
            corneringLamp_L.gameObject.SetActiveRecursively(false);
            corneringLamp_R.gameObject.SetActiveRecursively(false);
        }
    }
    void IndicatorLamp()
    {
        // Polled every 1.1 s, so the indicator follows the switch between day and night within
        // about that delay.
        bool isNight= TUSingleton<TimeOfDayControllor>.Singleton.IsNight();
        if(indicatorLamp)indicatorLamp.gameObject.SetActiveRecursively(isNight);
    }

    public void Whsitle()
    {
         // Backdates the wait by a full delay, so the next FixedUpdate that is not mid-change
         // tries a lane change at once.
         landChangeTriggerTime=Time.time-landChangeTriggerDelayTime;
    }


    void WarningLight()
    {
        // Called every 0.5 s, so red and blue swap on each call; only police cars look up these
        // lights and start this timer.
        warningLight_red.gameObject.SetActiveRecursively(isWarningLightOn);
        warningLight_blue.gameObject.SetActiveRecursively(!isWarningLightOn);
        isWarningLightOn=!isWarningLightOn;
    }

}
