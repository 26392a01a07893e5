/*
 * Keeps game-wide constants and settings in a global singleton. Most properties are thin wrappers
 * over fields of GameContext.Instance, so reading or writing them goes straight to that shared
 * context. gameMode, gameWay, userMissionLevel and the hidden fields live only on this object.
 * Start lowers the physics step rate on low-end phones.
 */
using UnityEngine;
using jalriNor.Cs;

public class GameGlobalData : TUGlobalSingleton<GameGlobalData>
{
	#region Members

	public const string packageName = "com.alsania.motorider";

	public const float DEATH_SPEED = 80f;
	public const float HIGH_SPEED = 80f;
    public readonly float[] landSpeedArr = {
		25f,30f,40f,35f
	};

	/// <summary>
	/// GameControllor compares gameMode with these exact strings using Equals, so spelling, spaces
	/// and case must match.
	/// </summary>
	public const string gameMode_career = "CAREER";
	public const string gameMode_endless = "ENDLESS";
	public const string gameMode_timeTrail = "TIME TRAIL";
	public const string gameMode_policeChase = "POLICE CHASE";

	public const string gameWay_one = "ONE WAY";
	public const string gameWay_two = "TWO WAY";

	public const string steer_lift = "Lift";
	public const string steer_button = "Button";

	public const string throttle_manual = "Manual";
	public const string throttle_auto = "Auto";

	public const float defaultBoundary = 6.76f; //车道边界的绝对距离

	public const float extraGameTime = 15; //换车时，增加的游戏时间

	public static Color redCol = Color.white;
	public static Color yellowCol = new Color(66f/255f,35f/255f,18f/255f);
	public static Color whiteCol = new Color(105f/255f,110f/255f,130f/255f);
	public bool isTest = false; //游戏调试	

	/// <summary>
	/// Defaults to CAREER. Unlike the wrapper properties below, this is a plain field and is not
	/// held in GameContext.
	/// </summary>
	[HideInInspector]public string gameMode = gameMode_career; //游戏模式
	[HideInInspector]public string gameWay = gameWay_one; //道路类型
	public string steeringType //转向类型
	{
		get { return GameContext.Instance.steer; }
		set { GameContext.Instance.steer = value; }
	} 
	public string throttleType //油门类型
	{
		get { return GameContext.Instance.throttle; }
		set { GameContext.Instance.throttle = value; }
	}
	public int userMotoIndex //选择的车辆
	{
		get { return GameContext.Instance.usermotoindex; }
		set { GameContext.Instance.usermotoindex = value; }
	} 

	public int userExp //用户经验
	{
		get { return GameContext.Instance.userexp; }
		set { GameContext.Instance.userexp = value; }
	} 

	/// <summary>
	/// This is backed by usermissionindex. GameControllor raises it when a career win moves
	/// userMissionLevel past it.
	/// </summary>
	public int userMissionLevelMax //完成最大的任务数
	{
		get { return GameContext.Instance.usermissionindex; }
		set { GameContext.Instance.usermissionindex = value; }
	} 

   	public int userCash //现有的总的虚拟金钱
	{
		get { return GameContext.Instance.cash; }
		set { GameContext.Instance.cash = value; }
	} 

	public int userCoin //现有的总虚拟金币
	{
		get { return GameContext.Instance.coin; }
		set { GameContext.Instance.coin = value; }
	} 

	/// <summary>
	/// Reads true only when both music and sound are on; setting it writes the same value to both.
	/// </summary>
	public bool isAudioOn //音效开关
	{
		get { return GameContext.Instance.music && GameContext.Instance.sound; }
		set { GameContext.Instance.music = GameContext.Instance.sound = value; }
	} 

	/// <summary>
	/// The value is stored as an int: any nonzero value reads as on, and setting it writes 1 or 0.
	/// </summary>
	public bool isNotifyOn //通知开关
	{
		get { return GameContext.Instance.notification != 0; }
		set { GameContext.Instance.notification = value ? 1 : 0; }
	} 

	public int enterGameCount //进入游戏统计
	{
		get { return GameContext.Instance.game_enter_count; }
		set { GameContext.Instance.game_enter_count = value; }
	} 

	public int modeNewState //模式解锁状态
	{
		get { return GameContext.Instance.modeindex; }
		set { GameContext.Instance.modeindex = value; }
	} 

	public bool tutorialSet
	{
		get { return GameContext.Instance.tutorialsetting; }
		set { GameContext.Instance.tutorialsetting = value; }
	}

	public bool tutorialOvertake
	{
		get { return GameContext.Instance.tutorialovertake; }
		set { GameContext.Instance.tutorialovertake = value; }
	}

	public bool tutorialOvertakeTask
	{
		get { return GameContext.Instance.tutorialovertaketask; }
		set { GameContext.Instance.tutorialovertaketask = value; }
	}

	public bool tutorialOvertakeAgain
	{
		get { return GameContext.Instance.tutorialovertakeagain; }
		set { GameContext.Instance.tutorialovertakeagain = value; }
	}

	public bool tutorialGarage
	{
		get { return GameContext.Instance.tutorialgarage; }
		set { GameContext.Instance.tutorialgarage = value; }
	}

	public bool tutorialUpgrade
	{
		get { return GameContext.Instance.tutorialupgrade; }
		set { GameContext.Instance.tutorialupgrade = value; }
	}

	public bool tutorialFailed
	{
		get { return GameContext.Instance.tutroialfailed; }
		set { GameContext.Instance.tutroialfailed = value; }
	}

	[HideInInspector]public int garageScene;
	[HideInInspector]public int garageSceneTimes;
	[HideInInspector]public bool moreGameEnter;
	[HideInInspector]public double nowMS;

	/// <summary>
	/// The mission being played. It is a plain field, not kept in GameContext, and GameControllor
	/// increments it on a career win.
	/// </summary>
	public int userMissionLevel;

	public bool isFlashSaleShowed;


	#endregion

	#region Methods

	public override void Awake()
	{
		base.Awake ();

	}

	#endregion

	void Start()
	{
		if(AndroidManager.Instance.IsLowPhone())
		{
			// A step of 0.05 s gives 20 physics steps per second, instead of the 50 that Unity's
			// default of 0.02 gives.
			Time.fixedDeltaTime = 0.05f;
		}
	}
}
