/** Imports */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

using UnityEngine;
using DG.Tweening;
using Random = UnityEngine.Random;
using wh;
using wh.Utility;
using jalriNor.Cs;
using jalriNor.Unity;

/// <summary>
/// Drives the player's motorbike one frame at a time: Update steers, shifts gear, integrates speed
/// from gas, brake and idle drag, updates scores and turns the dashboard pointers, while
/// FixedUpdate aligns the heading to the road wall, moves the bike, checks boundaries, whistles and
/// runs the nitrogen effect. Both loops do nothing until isPlay is true, an InGamePage exists and
/// the game is not in the Waitting state. A crash clears the driving state, sets Waitting and hands
/// ResetPosition and Revive to the mask transition. Revive resumes play with a blinking invincible
/// spell. Nitrogen fills with distance travelled and, once full, can be toggled for a five-second
/// boost that raises both gas and the speed cap.
/// </summary>
public class Motor : Vehicle
{
    /// <summary>
    /// Largest steering lean in degrees; rotateAngle is clamped to plus or minus this value.
    /// </summary>
    private const float DEFALUAT_ROTATION_ANGEL_MAX = 20;
	private const float MOTOR_FRONT_ROTATION_SCALE = 1;
	private const float GAS_FACTOR = 0.5f;
	private const float BRAKE_FACTOR = 2;
	private const float GAS_IDLE_BRAKE_FACTOR = 1;
    /// <summary>
    /// Reach of the forward whistle ray and the headlight range; ScoreCheck also uses it as a
    /// distance-cash multiplier.
    /// </summary>
    private const float WHISTEL_DETECT_LENGTH = 50;
	/// <summary>
	/// Floor speed: SpeedCheck and GetSpeed never go below it, and the bike restarts at it.
	/// </summary>
	private const float SPEED_MIN = 20;
	private const int GEAR_MAX = 5;
	private const float BASE_GEAR_SOUND = 0.3f;
	/// <summary>
	/// Distance needed to fill the nitrogen meter; the in-game bar shows nitrogenGrandTotalMileage
	/// divided by this.
	/// </summary>
	public const float NITROGEN_MAX = 1000;
	private const float NITROGEN_SPEED_MAX = 20f;
	private const float NITROGEN_GAS_SACLE = 2f;
	private const float NITROGEN_DURATION = 5;
	
	/** Public fields */
    public readonly float COMBO_TIME_MAX = 4;
	/// <summary>
	/// Constant drag subtracted from gas in SpeedCheck and the least gas applied while the throttle
	/// is held; InitMotor overwrites it.
	/// </summary>
	public float idle = 10;
    public float mGas;
    public float mBrakeMax = 45;
    public float mGasMax = 30;
    public float mHandingMax = 4.5f;

	/** Private freiends */
	private float mRpm;
    /// <summary>
    /// Braking force, eased toward mBrakeMax while braking, zeroed on release, and set to twice
    /// mBrakeMax while scraping a rail.
    /// </summary>
    private float mBrake;
	private GameObject sparkEffect;
	private Transform sparkChildTsf;
	private Transform speedPointerTsf;
    private Transform rpmPointerTsf;
	private Transform numPointerTsf;
	private Transform pointLightTsf;
	private Transform lightTsf;
	private Transform tempTsf;
	private Vector3 spawnPos;

	private Vector3 motorFrontLocalPos;
    private Vector3 motorBodyLocalPos;
	private Vector3 motorAnimLocalPos;
	private Quaternion motorFrontLocalRotation;
    private Quaternion motorBodyLocalRotation;
	private Quaternion motorAnimLocalRotation;
	
	private Animation crashAnim;
	private Animation leftAnim;
    private Animation rightAnim;
    private Light headLight;
    
    private float rotateAngle;
    private float countDownTime;
	private float brakeSound;
	private float engineSound;
	private bool canBrakeAnimPlay = true;
	/// <summary>
	/// True while scraping a boundary; it blocks throttle input and makes sparks and friction sound
	/// start only once per contact.
	/// </summary>
	private bool isHitRail;
	private bool isHitCar;
    private bool islightForceBright;
    private bool isInvincible;
    private bool isPlay;
	private int hitCarCount;

    public int curGear;
	private int gearMax;

    /// <summary>
    /// True when the brake was up last frame, so the brake sound is requested once per press rather
    /// than every frame.
    /// </summary>
    private bool isBrakeSoundPlay = true;
	/** Freiends */
	[NonSerialized] public Transform motorAnimTsf;
	[NonSerialized] public Transform motorFront;
	[NonSerialized] public Transform motorBody;
	[NonSerialized] public Transform player;
	/// <summary>
	/// Heading in degrees taken from the normal of the wall hit by the side ray; rotateAngle is
	/// added to it for travel direction.
	/// </summary>
	[NonSerialized] public float worldAngle;
    [NonSerialized] public bool isCrash, isBrakePress, isGasPress, isRotateRight, isRotateLeft;
    [NonSerialized] public bool isWhistle;
    [NonSerialized] public float curHighSpeed;
    [NonSerialized] public float runedTime;
    /// <summary>
    /// Nitrogen meter value: it grows with distance while not boosting and counts down to zero
    /// during a boost.
    /// </summary>
    [NonSerialized] public float nitrogenGrandTotalMileage;
    [NonSerialized] public bool isNitrogen;
	bool isNitrogenFull;
	float nitrogenSpeed;
	
	private Vector3 crashPos;
	private Quaternion crashQua;
	private AudioSource engineAudio;
	private AudioSource brakeAudio;
	private AudioSource hitAudio;
	private AudioSource overtakeAudio;
	private AudioSource speakerAudio;
	private AudioSource frictionAudio;

	private InGamePage ingamePage;

    private float lastAcceleration = 0;

	private List<NumGameObject> numList = new List<NumGameObject>();

	private void Awake()
	{
		spawnPos = Vector3.zero;
		// Child lookups by fixed names; a missing "Rider", "Chetou" or "Cheshen" child makes later
		// calls on them fail.
		motorAnimTsf = transformCached.FindChild("Rider");
		motorFront = transformCached.FindChild("Chetou");
		Transform[] childCompLists = GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < childCompLists.Length; i++)
		{
			// Each pointer gets a new parent at the same position and rotation, so its local
			// rotation is relative to its original pose and PointerRotate can overwrite it with
			// just a spin about the up axis.
			if (childCompLists[i].name.Equals("zhizhen1"))
			{
				speedPointerTsf = childCompLists[i];
				Transform tsf = new GameObject("zhizhen1").transform;
				tsf.parent = speedPointerTsf.parent;
				tsf.position = speedPointerTsf.position;
				tsf.rotation = speedPointerTsf.rotation;
				speedPointerTsf.parent = tsf;
			}
            else if (childCompLists[i].name.Equals("zhizhen2"))
            {
                rpmPointerTsf = childCompLists[i];
                Transform tsf = new GameObject("zhizhen2").transform;
                tsf.parent = rpmPointerTsf.parent;
                tsf.position = rpmPointerTsf.position;
                tsf.rotation = rpmPointerTsf.rotation;
                rpmPointerTsf.parent = tsf;
            }
			else if (childCompLists[i].name.Equals("zhizhen_shuzi"))
			{
				numPointerTsf = childCompLists[i];
				if (numPointerTsf)
				{
					InitNumPointer();
				}
			}
			else if (childCompLists[i].name.Equals("geboleft"))
			{
				leftAnim = childCompLists[i].animation;
			}
			else if (childCompLists[i].name.Equals("geboright"))
			{
				rightAnim = childCompLists[i].animation;
			}
		}
		
      	lightTsf = motorFront.FindChild("HeadLight");
        pointLightTsf = transformCached.FindChild("Light");
        motorBody = transformCached.FindChild("Cheshen");
		crashAnim = motorAnimTsf.animation;
        
        motorAnimLocalPos = motorAnimTsf.localPosition;
		motorAnimLocalRotation = motorAnimTsf.localRotation;
        motorFrontLocalPos = motorFront.localPosition;
        motorFrontLocalRotation = motorFront.localRotation;
        motorBodyLocalPos = motorBody.localPosition;
        motorBodyLocalRotation = motorBody.localRotation;
		// Helper transform, used only in SpeedCheck to turn a yaw angle into a forward vector.
		tempTsf = new GameObject("Temp").transform;
		player = transformCached.FindChild("Cheshen/CameraSpawn");
        
        // Kinematic and gravity-free: motion comes from the speed vector, not from physics forces.
        Rigidbody rigidbody = MonoUtility.AddComponent<Rigidbody>(gameObjectCached);
        rigidbody.useGravity = false;
        rigidbody.isKinematic = true;

        if (lightTsf)
        {
            headLight = lightTsf.GetComponent<Light>();
            headLight.enabled = false;
        }
		// Separate sources let engine, brake, hit, overtake, friction and horn sounds play
		// together without cutting each other off.
		engineAudio = gameObjectCached.AddComponent<AudioSource>();
		brakeAudio = gameObjectCached.AddComponent<AudioSource>();
		hitAudio = gameObjectCached.AddComponent<AudioSource>();
		overtakeAudio = gameObjectCached.AddComponent<AudioSource>();
		frictionAudio = gameObjectCached.AddComponent<AudioSource>();
		speakerAudio = gameObjectCached.AddComponent<AudioSource>();

		// Must run before Start and the first Update because gear count, speedMax and handling
		// come from it.
		InitMotor();
	}

	void Start()
	{
		engineAudio.volume = BASE_GEAR_SOUND;
		engineAudio.pitch = BASE_GEAR_SOUND;
	}

    void OnEnable()
    {
        CheckDayTime();
    }
	
	void FixedUpdate()
	{
		// Movement stops entirely while paused, before the UI page exists, or while Crash has set
		// Waitting.
		if (isPlay == false || ingamePage == null || TUSingleton<GameControllor>.Singleton.gameState == GameState.Waitting)
			return;

		// Casts 30 units to the right from half the bike's height against layer mask 2048; with a
		// normal of (-1, 0, 0), atan2 gives -90 degrees, so worldAngle becomes 0 and the bike
		// faces +z along the wall.
		Vector3 center = transformCached.position + transformCached.up * width * 0.5f;
		if (MonoUtility.RayCast(center, transformCached.right, 30, out hit, 2048))
		{
			float angle = Mathf.Atan2(hit.normal.x, hit.normal.z);
			worldAngle = 90 + angle * Mathf.Rad2Deg;
		}

		MoveManual();
		BoundaryCheck(2048);

		// The horn loops while held and each physics step sends the forward ray that makes cars
		// ahead react.
		if (isWhistle)
		{
			TUSingleton<AudioManager>.Singleton.PlaySound(speakerAudio, "fx_speaker", true, 1f, 1f);
			WhistleCheck();
		}
		else
		{
			TUSingleton<AudioManager>.Singleton.Stop(speakerAudio);
		}

        // At night CheckDayTime forces the light on; by day the headlight follows the horn.
        if (!islightForceBright && headLight)
        {
            headLight.enabled = isWhistle;
        }

		SpeedUpEffect();
	}
	
	void Update()
	{
		// The page is found lazily, because it may not exist yet when the bike is created.
		if (ingamePage == null)
			ingamePage = TTUIPage.GetPageInstance<InGamePage>();

		if (isPlay == false || ingamePage == null || TUSingleton<GameControllor>.Singleton.gameState == GameState.Waitting)
			return;
		
		// Order matters: RotateCheck sets this frame's rotateAngle before SpeedCheck uses it for
		// direction, and ShiftGear updates curGear before EngineSound reads it.
		RotateCheck();					
		ShiftGear();
		SpeedCheck();
		ScoreCheck();
		ExperenceCheck();
		RunedTimeCheck();
		PointerRotate();
	}

    /// <summary>
    /// Called on every enable, so the headlight setup is redone each time the bike is activated.
    /// </summary>
    void CheckDayTime()
    {
        if (headLight)
        {
            if (TUSingleton<TimeOfDayControllor>.Singleton.IsNight())
            {
                islightForceBright = true;
                headLight.enabled = true;
            }
            else
            {
                islightForceBright = false;
                headLight.enabled = false;
            }

            headLight.range = WHISTEL_DETECT_LENGTH;
            headLight.intensity = 6;
            headLight.spotAngle = 45;

            if (TUSingleton<TimeOfDayControllor>.Singleton.IsNight())
            {
                headLight.color = Color.white;
            }
            else
            {
                headLight.color = Color.gray;
            }            
        }
    }
	
	void InitMotor()
	{
        width = TUSingleton<MotorParse>.Singleton.curMotor.width;
        length = TUSingleton<MotorParse>.Singleton.curMotor.length;
		idle = TUSingleton<MotorParse>.Singleton.curMotor.idle;
		mBrakeMax = TUSingleton<MotorParse>.Singleton.curMotor.braking.Current;
		mGasMax = TUSingleton<MotorParse>.Singleton.curMotor.power.Current;
		mHandingMax = TUSingleton<MotorParse>.Singleton.curMotor.handing.Current * 0.01f;
        // Top speed grows linearly with power level: with speed values 100 and 5 at level 3 it is
        // 100 + 2 × 5 = 110.
        speedMax = TUSingleton<MotorParse>.Singleton.curMotor.speed[0] + (TUSingleton<MotorParse>.Singleton.curMotor.power.Level - 1) * TUSingleton<MotorParse>.Singleton.curMotor.speed[1];
		// One gear per shift threshold; EngineSound divides by this count.
		gearMax = TUSingleton<MotorParse>.Singleton.curMotor.shiftSpeed.Length;
	}

    protected override void BoundaryCheckResult()
	{
		base.BoundaryCheckResult();

		// hitBoundaryRes is nonzero while touching a boundary, and its sign tells the side;
		// SparkEffect reads that sign.
		if (hitBoundaryRes != 0)
		{
			// Hitting a boundary above DEATH_SPEED is a crash with rail placement; slower contact
			// just scrapes.
			if (speed.magnitude > GameGlobalData.DEATH_SPEED)
			{
				Crash(true);
				return;
			}

			if (isHitRail == false)
			{
				TUSingleton<AudioManager>.Singleton.PlaySound(frictionAudio, "fx_friction", true, 1f, 1f);
				SparkEffect(true);
				isHitRail = true;
			}

			// Scraping cuts throttle and applies twice the normal maximum brake, which SpeedCheck
			// turns into a strong slowdown.
			mGas = 0;
			mBrake = mBrakeMax * 2;
			base.BoundaryCheckResult();
		}
		else
		{
			if (isHitRail == true)
			{
				SparkEffect(false);
				isHitRail = false;
			}

			TUSingleton<AudioManager>.Singleton.Stop(frictionAudio);
		}		
	}

	/// <summary>
	/// Ray starts a quarter of the bike's height up and checks layer mask 512 ahead; any hit is
	/// expected to carry a Car component.
	/// </summary>
	public void WhistleCheck()
	{
        Vector3 checkCenter = transformCached.position + transformCached.up * width * 0.25f;
        if (Physics.Raycast(checkCenter, transformCached.forward, out hit, WHISTEL_DETECT_LENGTH, 512))
		{
			Car whitleCar = hit.collider.GetComponent<Car>();
			whitleCar.Whsitle();
		}
	}

	void Crash(bool isRail)
	{
        // Invincibility only shields against car crashes; rail crashes always go through.
        if (isRail == false && isInvincible == true)
            return;

        isNitrogen = false;
        crashAnim.CrossFade("Take 001");
        TUSingleton<TimeOfDayControllor>.Singleton.CameraBroken(true);
     	TUSingleton<TimeOfDayControllor>.Singleton.SpeedLine(false, 0f);
		float animDuration = crashAnim.clip.length;
		// The transition is given the clip length and two callbacks: ResetPosition puts the bike
		// back, and Revive resumes play.
		TUSingleton<MaskTransfer>.Singleton.OnShow(MaskTransfer.TransferType.Crash, animDuration, ResetPosition, Revive);

		mRpm = 0;
		mGas = 0;
		mBrake = 0;	
		brakeSound = 0;
		engineSound = 0;
		curGear = 0;
		speed = Vector3.zero;
        isCrash = true;        
		isPlay = false;

		if (isRail)
		{
			// Rail crashes respawn 4 units out along the wall normal so the bike does not start
			// inside the barrier.
			crashPos = boundaryHit.point + boundaryHit.normal * 4;
			print("" + LayerMask.LayerToName(boundaryHit.collider.gameObject.layer) + ", crash pos: " + crashPos);
		}
		else
		{
			crashPos = transformCached.position;
		}

		crashQua = transformCached.rotation;

		// Waitting makes both Update and FixedUpdate return early until Revive sets Runing.
		TUSingleton<GameControllor>.Singleton.gameState = GameState.Waitting;
		TUSingleton<AudioManager>.Singleton.Stop(speakerAudio);
		TUSingleton<AudioManager>.Singleton.Stop(engineAudio);
		TUSingleton<AudioManager>.Singleton.Stop(brakeAudio);
		TUSingleton<AudioManager>.Singleton.PlaySound(hitAudio, "fx_hit", false, 1f, 1f);

		Singleton<GameContext>.Instance.die_times++;
		
		// In these modes one crash ends the run, reported with the Successful result.
		if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("ENDLESS") ||
			TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("POLICE CHASE"))
		{
			TUSingleton<GameControllor>.Singleton.GameOver(GameResultState.Successful);
		}
	}
	
	void ResetPosition()
	{
        isCrash = false;
		crashAnim.Stop();
        TUSingleton<TimeOfDayControllor>.Singleton.CameraBroken(false);
		motorAnimTsf.localPosition = motorAnimLocalPos;
		motorAnimTsf.localRotation = motorAnimLocalRotation;
		print("Reset position: " + crashPos);
		transformCached.position = crashPos;
		transformCached.rotation = crashQua;
        // Copies only the pitch and roll of the main camera into the body's angles, so the camera
        // keeps its tilt and takes the body's yaw.
        Vector3 eular = motorBody.eulerAngles;
        eular.x = Camera.main.transform.eulerAngles.x;
        eular.z = Camera.main.transform.eulerAngles.z;
        Camera.main.transform.eulerAngles = eular;
	}
	
	void Revive()
	{
        // No revive once the game is preparing settlement, so the bike stays stopped.
        if (TUSingleton<GameControllor>.Singleton.isReadySettlement == false)
		{
            TUSingleton<GameControllor>.Singleton.gameState = GameState.Runing;
			isPlay = true;
            Invincible();
		}
	}

    /// <summary>
    /// Toggling the front and body every 0.2 seconds over a one-second timer makes the bike blink
    /// about five times; on completion both are shown again and the shield ends.
    /// </summary>
    public void Invincible()
    {
        isInvincible = true;
        TUSingleton<SmartTimer>.Singleton.SubscribePool(SmartTimer.TimerName.MotoRevive, 1, false, TimeEventType.Time)
            .SetIntervalTime(0.2f, null).OnUpdate(() =>
            {
                motorFront.gameObject.SetActiveRecursively(!motorFront.gameObject.active);
                motorBody.gameObject.SetActiveRecursively(!motorBody.gameObject.active);
            }).OnComplete(() =>
            {
                motorFront.gameObject.SetActiveRecursively(true);
                motorBody.gameObject.SetActiveRecursively(true);
                isInvincible = false;
            }).Start();
    }

	public void OvertakeResult(Vector3 carWorldPos)
	{
		// Overtake counts feed both the per-run monitor and the persistent context, and the best
		// streak is kept as a record.
		MotorMonitor monitor = TUSingleton<MotorManager>.Singleton.userMotor.monitor;
		monitor.overtakeNum++;
		Singleton<GameContext>.Instance.overtake_car++;
		monitor.continueOvertakeNum++;
		if (monitor.continueOvertakeNum > Singleton<GameContext>.Instance.row_overtake_car)
		{
			Singleton<GameContext>.Instance.row_overtake_car = monitor.continueOvertakeNum;
		}

		if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("CAREER"))
		{
			TUSingleton<GameControllor>.Singleton.overtakeCash += 5f;
			float[] missionReward = TUSingleton<MissionParse>.Singleton.GetCurrentMisiionOvertakeReward();
			float OvertakeAdd = missionReward[0];
			// Reward grows with the streak and is capped: with rewards 1, 3 and 0.5 and a streak
			// of 4, it is 1 + 0.5 × 3 = 2.5, under the cap of 3.
			if (monitor.continueOvertakeNum > 1)
			{
				OvertakeAdd += missionReward[2] * (monitor.continueOvertakeNum - 1);
			}
			float maxAddNum = missionReward[1];
			if (OvertakeAdd > maxAddNum)
			{
				OvertakeAdd = maxAddNum;
			}

			// Bonus missions turn the reward into cash; other missions add it as seconds to the
			// game timer.
			if (TUSingleton<MissionParse>.Singleton.GetCurrentMissionType().Equals("Bonus"))
			{
				TUSingleton<GameControllor>.Singleton.bonusCash += OvertakeAdd;
				ingamePage.OvertakeTip("Bonus", string.Format("+{0}", Mathf.CeilToInt(OvertakeAdd)));
			}
			else
			{
				TUSingleton<SmartTimer>.Singleton.AppendTime(SmartTimer.TimerName.GameMonitor, OvertakeAdd);
				ingamePage.OvertakeTip("Timetrial", string.Format("+{0:N1}s", OvertakeAdd));
				TUSingleton<AudioManager>.Singleton.PlaySound(overtakeAudio, "fx_overtake", false, 1f, 1f);
			}
		}
		else
		{
			TUSingleton<AudioManager>.Singleton.PlaySound(overtakeAudio, "fx_overtake", false, 1f, 1f);
		}

		ingamePage.ContinueOvertakeShow();
	}
	
	public void CrashResult()
	{
		Crash(false);
	}

	/// <summary>
	/// A softer collision: drops gas, brake and rpm and restarts at the floor speed along the front
	/// wheel's facing.
	/// </summary>
	public void ImpactResult()
	{
		mRpm = 0;
		mGas = 0;
		mBrake = 0;
		speed = motorFront.forward * SPEED_MIN;
	}

	public void MotorStop()
	{
		isPlay = false;
	}

	public void MotorPause(bool state)
	{
		isPlay = !state;
	}

	public void MotorStart()
	{
		// Restarts from the world origin at floor speed along world forward.
		transformCached.position = spawnPos;
		speed = SPEED_MIN * Vector3.forward;
		isPlay = true;
	}

	/// <summary>
	/// Displayed speed is rounded up and held between the floor speed and the current cap; a raw
	/// 145.2 with a cap of 140 shows 140.
	/// </summary>
	public int GetSpeed()
	{
		int speedLimit = Mathf.CeilToInt(speedMax + nitrogenSpeed);
		int speed = Mathf.CeilToInt(this.speed.magnitude);
		if (speed > speedLimit)
		{
			speed = speedLimit;
		}
		else if (speed < SPEED_MIN)
		{
			speed = Mathf.CeilToInt(SPEED_MIN);
		}

        return speed;
	}

	/// <summary>
	/// Only a full meter allows toggling; turning it on starts a five-second timer whose updates
	/// drain the meter from 1000 toward 0.
	/// </summary>
	public void Nitrogen()
	{
		if (isNitrogenFull)
		{
			isNitrogen = !isNitrogen;
			if (isNitrogen)
			{
				TUSingleton<SmartTimer>.Singleton.SubscribePool(SmartTimer.TimerName.MotoNitrogen, NITROGEN_DURATION, false, TimeEventType.Time)
														 		 .SetIntervalTime(0.1f, null)
														 		 .OnUpdate((TimeEvent e) =>{
																			 nitrogenGrandTotalMileage = e.surplusTime/NITROGEN_DURATION*Motor.NITROGEN_MAX;
																		 })
																 .OnComplete(() =>{
																			 // Timer end clears the meter and the boost, so the
																			 // meter must refill from zero.
																			 NitrogenExit();
																		 })
															     .Start();
			}
		}
	}
	
	void SpeedUpEffect()
	{
		// On low-end phones this returns early, so there the meter, nitrogen speed and speed lines
		// are not updated.
		if (AndroidManager.Instance.IsLowPhone())
			return;

		bool isNitrogenActive = false;
		if (isNitrogenFull && isNitrogen)
		{
			// nitrogenSpeed eases toward 20 at a rate set by frame time and raises the speed cap
			// in SpeedCheck and GetSpeed.
			nitrogenSpeed = Mathf.Lerp(nitrogenSpeed, NITROGEN_SPEED_MAX, Time.deltaTime);
			isNitrogenActive = true;
		}
		else
		{
			nitrogenSpeed = Mathf.Lerp(nitrogenSpeed, 0, Time.deltaTime);
			if (nitrogenGrandTotalMileage < NITROGEN_MAX)
			{
				isNitrogenFull = false;
				// The meter fills by the distance StepMove reports, so faster riding fills it
				// sooner.
				nitrogenGrandTotalMileage += StepMove().magnitude;
			}
			else
			{
				isNitrogenFull = true;
			}
		}

        TUSingleton<TimeOfDayControllor>.Singleton.SpeedLine(isNitrogenActive, speed.magnitude / speedMax);
		ingamePage.NitrogenShow(nitrogenGrandTotalMileage / NITROGEN_MAX);
	}
	
	void SparkEffect(bool state)
	{
		if (AndroidManager.Instance.IsLowPhone())
			return;

		if (sparkEffect == null)
		{
            // The spark effect is created once from the pool, parented to the bike and then only
            // shown or hidden.
            sparkEffect = SingletonScript<ObjectPoolProvider>.Instance.CreateEx("Effects/Spark");
			sparkEffect.transform.parent = transformCached;
			sparkEffect.transform.localPosition = Vector3.zero;
		}
		if (sparkChildTsf == null)
			sparkChildTsf = sparkEffect.transform.FindChild("huohua");
			
		if (hitBoundaryRes != 0)
		{
			Vector3 localPos = sparkChildTsf.localPosition;
			// The sign of hitBoundaryRes places the sparks on the side that touches the wall,
			// keeping the original offset size.
			localPos.x = hitBoundaryRes * Mathf.Abs(localPos.x);
			sparkChildTsf.localPosition = localPos;
		}
        sparkEffect.SetActiveRecursively(state);
	}
	
	void RunedTimeCheck()
	{
		// Counts seconds spent above HIGH_SPEED.
		if (speed.magnitude > GameGlobalData.HIGH_SPEED)
		{
			runedTime += Time.deltaTime;
		}
	}
	
	void ExperenceCheck()
	{
		// Experience is a tenth of mileage: 5000 mileage gives 500.
		TUSingleton<GameControllor>.Singleton.totalAddExp = mileage * 0.001f * 100f;
	}
	
	void ScoreCheck()
	{
		float speed = this.speed.magnitude;
		if (speed > curHighSpeed)
			curHighSpeed = speed;

		if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("CAREER"))
		{
			// Career distance cash is mileage / 1000 × 50, so 2000 mileage gives 100; high-speed
			// and two-way cash build up per second.
			TUSingleton<GameControllor>.Singleton.tatolDisCash = mileage * 0.001f * WHISTEL_DETECT_LENGTH;
			if (this.speed.magnitude > GameGlobalData.HIGH_SPEED)
			{
				TUSingleton<GameControllor>.Singleton.highSpeedCash += Time.deltaTime * 2f;
			}
			
			if (TUGlobalSingleton<GameGlobalData>.Singleton.gameWay.Equals("TWO WAY"))
			{
				TUSingleton<GameControllor>.Singleton.oppositeDirectionCash += Time.deltaTime * 3f;
			}
		}
		
	}

	void RotateCheck()
	{
		// Handling scales turn speed; a handing value of 450 gives mHandingMax 4.5 and handing
		// 1.8.
		float handing = 0.4f * mHandingMax;
        if (TUGlobalSingleton<GameGlobalData>.Singleton.steeringType == "Lift")
		{
			// Tilt steering eases toward three times the device's x tilt scaled to the lean limit,
			// with a blend clamped to 0.4–0.5.
			rotateAngle = Mathf.SmoothStep(rotateAngle, Input.acceleration.x * 3 * DEFALUAT_ROTATION_ANGEL_MAX, Mathf.Clamp(0.5f * handing, 0.4f, 0.5f));
		}
		else
		{
	        if (isRotateRight && !isRotateLeft)
	        {
	            // Button steering moves toward plus or minus 20 degrees at 4 × handing per second,
	            // and returns to centre twice as fast when neither or both are held.
	            rotateAngle += (DEFALUAT_ROTATION_ANGEL_MAX - rotateAngle) * Time.deltaTime * 4 * handing;
	        }
	        else if (isRotateLeft && !isRotateRight)
	        {
	            rotateAngle += (-DEFALUAT_ROTATION_ANGEL_MAX - rotateAngle) * Time.deltaTime * 4 * handing;
	        }
	        else
	        {
	            rotateAngle += (0 - rotateAngle) * Time.deltaTime * 8 * handing;
	        }
		}
		
		rotateAngle = Mathf.Clamp(rotateAngle, -DEFALUAT_ROTATION_ANGEL_MAX, DEFALUAT_ROTATION_ANGEL_MAX);
		
		float angle = rotateAngle * MOTOR_FRONT_ROTATION_SCALE;

		Vector3 euler = transformCached.eulerAngles;
		// The bike body yaw follows the wall heading only; the lean is applied to the front, body,
		// rider and travel direction.
		euler.y = worldAngle;
		transformCached.rotation = Quaternion.Euler(euler);

		euler = transformCached.eulerAngles;
		// Roll leans slightly into the turn: a full 20-degree turn targets -0.5 degrees.
		euler.z = Mathf.LerpAngle(euler.z, -0.025f * angle, Time.deltaTime * 7);
		transformCached.rotation = Quaternion.Euler(euler);
		
		euler = motorFront.localEulerAngles;
		euler.y = angle;
		motorFront.localRotation = Quaternion.Euler(euler);

        euler = motorBody.localEulerAngles;
        euler.y = Mathf.LerpAngle(euler.y, angle, Time.deltaTime * 7);
        motorBody.localRotation = Quaternion.Euler(euler);

		euler = player.localEulerAngles;
		euler.y = Mathf.LerpAngle(euler.y, angle, Time.deltaTime * 7);
		player.localRotation = Quaternion.Euler(euler);
	}

	void SpeedCheck()
	{
		float speedLimit = speedMax + nitrogenSpeed;
		// Braking cancels an active nitrogen boost.
		if (isBrakePress)
		{
			isNitrogen = false;
		}
		HitBrake(isBrakePress);
		if (isBrakeSoundPlay == true)
		{
			BrakeSound(mBrake, !isBrakePress);
		}
		if (isBrakePress)
		{
			isBrakeSoundPlay = false;
		}
		else
		{
			isBrakeSoundPlay = true;
		}
		// While scraping a rail the throttle is ignored, so mGas stays at the zero set by
		// BoundaryCheckResult.
		if (isHitRail == false)
		{
			GiveGas(isGasPress);
		}
		EngineSound(mGas, !isGasPress);

        // Net force is scaled by how far below top speed the bike is, plus 0.2: at 50 of 100, gas
        // 30, idle 10, no brake and 0.02 s, speed rises by 20 × 0.7 × 0.02 = 0.28.
        float moveSpeed = speed.magnitude + (mGas - idle - mBrake) * ((speedMax - speed.magnitude) / speedMax + 0.2f) * Time.deltaTime;
		if (moveSpeed > speedLimit)
		{
			moveSpeed = speedLimit;
		}
		// Below the floor speed the result is forced to the floor, so the bike never stops.
		if (speed.magnitude < SPEED_MIN)
		{
			moveSpeed = SPEED_MIN;
		}
		
		mRpm = GetRpm(speed.magnitude);

		Vector3 euler = transformCached.eulerAngles;
		// Travel direction is the wall heading plus the steering lean, built through tempTsf.
		euler.y = worldAngle + rotateAngle;
		tempTsf.rotation = Quaternion.Euler(euler);
		
		speed = moveSpeed * tempTsf.forward;
	}
	
	/// <summary>
	/// Passes 1 on the first braking frame and 0 when released; value is not used.
	/// </summary>
	void BrakeSound(float value, bool isLerp)
	{
		if (isLerp)
		{
			brakeSound = 0;
		}
		else
		{
	        brakeSound = 1;
		}
		TUSingleton<AudioManager>.Singleton.PlaySound(brakeAudio, "fx_brake", false, brakeSound, 1f);
	}
	
	void EngineSound(float value, bool isLerp)
	{
		float pitch = 0;
		if (isLerp)
		{
			// Off the throttle the engine sound never drops under the base 0.3.
			engineSound = Mathf.Max(BASE_GEAR_SOUND, value / mGasMax);
			pitch = engineSound;
		}
		else
		{        
	        engineSound = value / mGasMax;        
	        // On the throttle, pitch rises with gas share and gear: half gas in gear 2 of 4 gives
	        // (0.3 + 0.35) × (0.7 + 0.15) ≈ 0.55.
	        pitch = (BASE_GEAR_SOUND + engineSound * 0.7f) * (0.7f + curGear * 1.0f / gearMax * BASE_GEAR_SOUND);
		}
        TUSingleton<AudioManager>.Singleton.PlaySound(engineAudio, "fx_engine", true, pitch, 1f + pitch);
	}

	void PointerRotate()
	{
		if (speedPointerTsf)
		{
			// Both needles turn by speed times the bike's angle factor.
			float angle = speed.magnitude * TUSingleton<MotorParse>.Singleton.curMotor.angle;
			speedPointerTsf.localEulerAngles = angle * Vector3.up;
		}
        if (rpmPointerTsf)
        {
            float angle = speed.magnitude * TUSingleton<MotorParse>.Singleton.curMotor.angle;
            rpmPointerTsf.localEulerAngles = angle * Vector3.up;
        }
		if (numPointerTsf)
		{
			FreshNumPointer(GetSpeed());
		}
	}
	
	void InitNumPointer()
	{
		numList.Add(new NumGameObject(numPointerTsf.FindChild("zhizhen_shuzi_bai").gameObject));
		numList.Add(new NumGameObject(numPointerTsf.FindChild("zhizhen_shuzi_shi").gameObject));
		numList.Add(new NumGameObject(numPointerTsf.FindChild("zhizhen_shuzi_ge").gameObject));
	}

	/// <summary>
	/// Splits a three-digit speed: 137 gives 1, 3 and 7.
	/// </summary>
	void FreshNumPointer(int num)
	{
		int num0 = num / 100;
		int num1 = (num - num0 * 100) / 10;
		int num2 = (num - num0 * 100 - num1 * 10);

		numList[0].Show(num0);
		numList[1].Show(num1);
		numList[2].Show(num2);
	}
	
	public float GetRpm(float sp)
	{
		return sp / 0.18849556f;
	}
	
	void HitBrake(bool state)
	{
		// The brake animation plays once per press; canBrakeAnimPlay is reset only on release.
		if (state)
		{
			if (canBrakeAnimPlay)
			{
				canBrakeAnimPlay = false;
				AnimationPlay(rightAnim, "brake");
			}
		}
		else
		{
			canBrakeAnimPlay = true;
		}
		
		if (state)
		{
			// Brake builds toward its maximum while held and drops to zero at once when released.
			mBrake = Mathf.Lerp(mBrake, mBrakeMax, Time.deltaTime * 2);
		}
		else
		{
			mBrake = 0;
		}
	}
	
	void NitrogenExit()
	{
		nitrogenGrandTotalMileage = 0;
		nitrogenSpeed = 0;
		isNitrogenFull = false;
		isNitrogen = false;
	}
	
	void GiveGas(bool state)
	{
		if (state)
		{
			// Pressing the throttle jumps gas at least to idle so the net force is not negative,
			// then eases up; with a full, active boost the target is twice mGasMax.
			if (mGas < idle)
			{
				mGas = idle;
			}
			if (isNitrogen && isNitrogenFull)
			{
				mGas = Mathf.Lerp(mGas, NITROGEN_GAS_SACLE * mGasMax, Time.deltaTime * 0.5f);
			}
			else
			{
				mGas = Mathf.Lerp(mGas, mGasMax, Time.deltaTime * 0.5f);
			}
		}
		else
		{
			mGas = 0;
		}
	}
	
	void ShiftGear()
	{
		// Gear is the index after the last threshold exceeded: thresholds 30, 60 and 90 at speed
		// 70 give gear 2.
		int gear = 0;
		for (int i = 0; i < TUSingleton<MotorParse>.Singleton.curMotor.shiftSpeed.Length; i++)
		{
			if (speed.magnitude > TUSingleton<MotorParse>.Singleton.curMotor.shiftSpeed[i])
			{
				gear = i + 1;
			}
		}

		if (curGear != gear)
		{
			curGear = gear;
			// Each gear change cuts gas by 35%, which briefly slows acceleration after a shift.
			mGas *= 0.65f;
			AnimationPlay(rightAnim, "accelerate");
		}
	}
	
	void AnimationPlay(Animation anim, string animName)
	{
		if (leftAnim)
		{
			leftAnim.Play("shift", AnimationPlayMode.Mix);
		}
		if (anim)
		{
			AnimationComsumentPlay(anim, animName);
		}
	}

	void AnimationComsumentPlay(Animation anim, string animName)
	{
		// Every shift and brake animation plays at half speed, mixed with animations already
		// running.
		anim[animName].speed = 0.5f;
		anim.Play(animName, AnimationPlayMode.Mix);
	}

	/// <summary>
	/// Drives a digit of the dashboard number by switching the renderers found under its object.
	/// </summary>
	public class NumGameObject
	{
		Renderer[] renders;
		
		public NumGameObject(GameObject go)
		{
			renders = go.GetComponentsInChildren<Renderer>();
		}
		
		/// <summary>
		/// All renderers are turned on, then each digit turns off a fixed set among the first
		/// seven; values without a case, such as 8, leave every renderer on.
		/// </summary>
		public void Show(int num)
		{
			for (int i = 0; i < renders.Length; i++)
			{
				renders[i].enabled = true;
			}
			switch(num)
			{
				case 0:renders[3].enabled = false;
					break;
				case 1:renders[0].enabled = false;renders[3].enabled = false;renders[4].enabled = false;renders[5].enabled = false;renders[6].enabled = false;
					break;
				case 2:renders[2].enabled = false;renders[6].enabled = false;
					break;
				case 3:renders[5].enabled = false;renders[6].enabled = false;
					break;
				case 4:renders[0].enabled = false;renders[4].enabled = false;renders[5].enabled = false;
					break;
				case 5:renders[1].enabled = false;renders[5].enabled = false;
					break;
				case 6:renders[0].enabled = false;renders[1].enabled = false;
					break;
				case 7:renders[3].enabled = false;renders[4].enabled = false;renders[5].enabled = false;renders[6].enabled = false;
					break;
				case 9:renders[4].enabled = false;renders[5].enabled = false;
					break;
			}
		}
	}
}
