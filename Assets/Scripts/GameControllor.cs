/*
 * Runs one ride in the playing scene. The scene loader first calls the static Preload, which
 * queues textures, sounds, effects, the motor and UI panels for pooling. It then calls Loaded,
 * which clears the per-ride tallies, builds the motor, sky and missions, and either starts the
 * countdown or shows the tutorial. GamePause stops scaled time and passes the pause to audio,
 * motor, monitor and missions. GameOver either offers a continue or goes through DelaySettlement
 * and a mask transition to GameStop, which grants experience, computes score and cash, advances
 * career progress and stops every subsystem before SettlementPage opens.
 */
using UnityEngine;
using galmetra.SDK;
using jalriNor.Unity;
using jalriNor.Cs;

/// <summary>
/// There is one instance per scene, reached through TUSingleton&lt;GameControllor&gt;.Singleton.
/// This class only zeroes and sums the cash tallies, so anything that adds to them has to do it
/// between Loaded and GameStop.
/// </summary>
public class GameControllor : TUSingleton<GameControllor>
{

	#region Members
	
    /// <summary>
    /// GameOver sets this. GameStop counts only Successful as a win; any other value zeroes the
    /// scores and the cash.
    /// </summary>
    public GameResultState gameResultState;//游戏失败的状态，成功，爆破，抛掷
    public GameState gameState;//游戏状态，运行，暂停，停止；
    /// <summary>
    /// GameOver sets this to true when it goes straight to settlement. InitData clears it on every
    /// Loaded.
    /// </summary>
    public bool isReadySettlement; //游戏是否完成结算；

	/// <summary>
	/// GameOver offers a continue for Overtime only while this is below 2. InitData resets it, and
	/// nothing in this class increments it.
	/// </summary>
	public int relifeCount;//续命次数
	public bool isNewRecord;//是否创造新纪录；= (boolean)
	public int starNum;//游戏获得星数；= (int)
	/// <summary>
	/// This is runedTime × 100, rounded up. It counts toward totalScore in every mode except
	/// CAREER.
	/// </summary>
	public float elapsedTimeScore;//游戏进行时间；= (float)
	/// <summary>
	/// This is the seconds left on the GameMonitor timer × 1000, rounded up and never negative. It
	/// counts toward totalScore only in CAREER.
	/// </summary>
	public float timeLeftScore;//游戏剩余时间；= (float)
	public float highSpeedScore;//游戏最高速度；= (float)
	public float overtakeScore;//通过超车数量；= (int)
	/// <summary>
	/// Example in CAREER: 2.5 s left, a top speed of 31.2 and 3 overtakes give 2500 + 3120 + 1500 =
	/// 7120.
	/// </summary>
	public float totalScore;//总分，使用以上4个参数获得；= (float)
	public float tatolDisCash;//距离获得cash
	public float highSpeedCash;//速度获得cash
	public float overtakeCash;//超车获得cash
	public float bonusCash;// 额外获得cash，
	public float catchCarCash;//追上警车cash
	public float oppositeDirectionCash;//逆行获得cash
	public float missionCash;//通过任务获得cash
	/// <summary>
	/// On a career win this is the sum of the seven cash tallies, cut to a tenth when the level was
	/// already completed. Outside CAREER, a win replaces it with the star bonus for the score.
	/// </summary>
	public float totalCash;//每局获得总该cash
	public float totalAddExp;//每局获得总计属性
    public float	globalSpeedScale;	// 全局速度缩放=0.2778*实际体验值；
	#endregion

	#region Callbacks
	
	void Start()
	{
		// This is read once in Start, so it follows the motor selected when the scene loaded; a
		// later motor change does not update it.
		globalSpeedScale = 0.2778f * TUSingleton<MotorParse>.Singleton.curMotor.speedBase;
		// Runs once a second from the start on scaled game time, so play_time counts whole seconds
		// of the scene, not only of the ride, and stops while the game is paused.
		InvokeRepeating("CountGameTime", 0, 1);
	}

	void Update()
	{
		// Only Android handles the back key, which Unity reports as Escape.
		if(Application.platform == RuntimePlatform.Android && Input.GetKeyDown (KeyCode.Escape))
		{
			EscapeCallback();
		}
	}

	#endregion

	#region Methods

	private void EscapeCallback()
	{
		// While a ride is running and a full-screen ad is showing, back only closes the ad.
		if (gameState == GameState.Runing && (TUGlobalSingleton<SDKConnect>.Singleton.IsFullScreenShowing()|| TUGlobalSingleton<SDKConnect>.Singleton.IsFullScreenSmallIsShowing()))
		{
			TUGlobalSingleton<SDKConnect>.Singleton.HideAds();
		}
		else
		{
			TTUIPage inGamePage = TTUIPage.GetPageInstance<InGamePage>();
			TTUIPage countDownPage = TTUIPage.GetPageInstance<CountDownPage>();

			// Pause is offered only over the in-game HUD and not during the start countdown. On
			// any other page, back closes the top page instead.
			if (inGamePage != null && inGamePage.isActive() && (countDownPage == null || !countDownPage.isActive()))
				TTUIPage.ShowPage<PausePage>();
			else
				TTUIPage.ClosePage();
		}
	}

	private void CountGameTime()
	{
		// This class never resets play_time, so it keeps growing across rides.
		GameContext.Instance.play_time ++;
	}

	/// <summary>
	/// Clears the per-ride tallies. elapsedTimeScore, starNum and isNewRecord are left alone here;
	/// only GameStop sets them again.
	/// </summary>
	private void InitData()
	{
		relifeCount = 0;
		timeLeftScore=0;
		highSpeedScore=0;
		overtakeScore=0;
		totalScore=0;
		tatolDisCash=0;
		highSpeedCash=0;
		overtakeCash=0;
		bonusCash=0;
		catchCarCash=0;
		oppositeDirectionCash=0;
		missionCash=0;
		totalCash=0;
		totalAddExp=0;
		isReadySettlement=false;
	}

	/// <summary>
	/// This is static so the scene loader can run it before Loaded. It only appends entries to the
	/// pool provider's lists; GameSceneManager empties those lists beforehand and afterwards loads
	/// one entry per frame. On a low-end phone nothing is queued, but the mission preload still
	/// runs.
	/// </summary>
	public static void Preload()
	{
		if(!AndroidManager.Instance.IsLowPhone())
		{
			// Queues four numbered textures, Texture/posui0 to Texture/posui3.
			for(int i = 0;i < 4;i++)
			{
				SingletonScript<ObjectPoolProvider>.Instance.preloadTextures.Add(string.Format("{0}{1}","Texture/posui",i));
			}

			// Queues eleven lightmaps, LightmapTexture/Playing-0 to Playing-10.
			for(int i = 0;i < 11;i++)
			{
				SingletonScript<ObjectPoolProvider>.Instance.preloadTextures.Add(string.Format("{0}{1}","LightmapTexture/Playing-",i));
			}

			SingletonScript<ObjectPoolProvider>.Instance.preloadTextures.Add ("Texture/speed");
			SingletonScript<ObjectPoolProvider>.Instance.preloadTextures.Add ("Texture/speed1");

			// Each sound is spawned now and whatever SpawnSound returns is queued. The loader
			// later treats each entry as an AudioClip path.
			SingletonScript<ObjectPoolProvider>.Instance.preloadAudios.Add(TUSingleton<AudioManager>.Singleton.SpawnSound ("fx_rain"));
			SingletonScript<ObjectPoolProvider>.Instance.preloadAudios.Add(TUSingleton<AudioManager>.Singleton.SpawnSound ("fx_thunder"));
			SingletonScript<ObjectPoolProvider>.Instance.preloadAudios.Add(TUSingleton<AudioManager>.Singleton.SpawnSound ("fx_button"));
			SingletonScript<ObjectPoolProvider>.Instance.preloadAudios.Add(TUSingleton<AudioManager>.Singleton.SpawnSound ("fx_stage321"));
			SingletonScript<ObjectPoolProvider>.Instance.preloadAudios.Add(TUSingleton<AudioManager>.Singleton.SpawnSound ("fx_moneyin"));
			SingletonScript<ObjectPoolProvider>.Instance.preloadAudios.Add(TUSingleton<AudioManager>.Singleton.SpawnSound ("fx_money_out"));
			SingletonScript<ObjectPoolProvider>.Instance.preloadAudios.Add(TUSingleton<AudioManager>.Singleton.SpawnSound ("fx_brake"));
			SingletonScript<ObjectPoolProvider>.Instance.preloadAudios.Add(TUSingleton<AudioManager>.Singleton.SpawnSound ("fx_engine"));
			SingletonScript<ObjectPoolProvider>.Instance.preloadAudios.Add(TUSingleton<AudioManager>.Singleton.SpawnSound ("fx_friction"));
			SingletonScript<ObjectPoolProvider>.Instance.preloadAudios.Add(TUSingleton<AudioManager>.Singleton.SpawnSound ("fx_hit"));
			SingletonScript<ObjectPoolProvider>.Instance.preloadAudios.Add(TUSingleton<AudioManager>.Singleton.SpawnSound ("fx_overtake"));
			SingletonScript<ObjectPoolProvider>.Instance.preloadAudios.Add(TUSingleton<AudioManager>.Singleton.SpawnSound ("fx_police"));
			SingletonScript<ObjectPoolProvider>.Instance.preloadAudios.Add(TUSingleton<AudioManager>.Singleton.SpawnSound ("fx_star"));
			SingletonScript<ObjectPoolProvider>.Instance.preloadAudios.Add(TUSingleton<AudioManager>.Singleton.SpawnSound ("fx_speaker"));
			SingletonScript<ObjectPoolProvider>.Instance.preloadAudios.Add(TUSingleton<AudioManager>.Singleton.SpawnSound ("fx_stage_lose"));
			SingletonScript<ObjectPoolProvider>.Instance.preloadAudios.Add(TUSingleton<AudioManager>.Singleton.SpawnSound ("fx_stage_win"));

			SingletonScript<ObjectPoolProvider>.Instance.preloadGameobjects.Add("Effects/Spark");
			SingletonScript<ObjectPoolProvider>.Instance.preloadGameobjects.Add("Effects/CameraBroken");
			SingletonScript<ObjectPoolProvider>.Instance.preloadGameobjects.Add("Effects/CameraRain");
			SingletonScript<ObjectPoolProvider>.Instance.preloadGameobjects.Add("Effects/CameraNitrogen");

			if(!AndroidManager.Instance.IsLowPhone())
			{
            	// The current motor's prefab is queued under Motor/<id>.
            	SingletonScript<ObjectPoolProvider>.Instance.preloadGameobjects.Add(string.Format("{0}/{1}","Motor",TUSingleton<MotorParse>.Singleton.curMotor.id));
			}
			else
			{
            	SingletonScript<ObjectPoolProvider>.Instance.preloadGameobjects.Add(string.Format("{0}/{1}","Motor","Motor"));
			}

			SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/ingamepanel");
			SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/chongzhipanel");
			SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/continuepanel");
			SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/countdownpanel");
			SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/jiesuanpanel");
			SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/pausepanel");
			SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/ratepanel");
			SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/tanchuang");
			SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/tongyongtoppanel");
			SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/transferpanel");
			SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/tutorialpanel");
			SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/xianshitegoupanel");
		}
		// This runs on every device, outside the low-end check.
		TUSingleton<MissionInfoManager>.Singleton.MissionPreload();
	}

	/// <summary>
	/// The scene loader calls this once every queued asset has loaded. InitData must run first so
	/// the last ride's tallies are gone before the motor and missions start.
	/// </summary>
	public void Loaded()
	{
		InitData();

		TUSingleton<MotorManager>.Singleton.MotorCreate();
        // MotorReset follows MotorCreate, and the paint materials are read from the motor just
        // created, so userMotor must exist by this point.
        TUSingleton<MotorManager>.Singleton.MotorReset();
        ColorPage.InitPaintMaterals(TUSingleton<MotorManager>.Singleton.userMotor.motor.gameObject);

		TUSingleton<TimeOfDayControllor>.Singleton.CreateSky();
        TUSingleton<MissionInfoManager>.Singleton.MissionStart();

		// The tutorial page is always shown. With tutorialSet on, the countdown starts at once;
		// otherwise the page is activated and the countdown is not started here.
		TutorialPage tutorialPage = TTUIPage.ShowPage<TutorialPage>();

		if (TUGlobalSingleton<GameGlobalData>.Singleton.tutorialSet)
			TUSingleton<CountDownManager>.Singleton.GameStartPlay();
		else
			tutorialPage.setActive = true;
		// This event is logged only when the chosen mission equals the highest level reached.
		if (TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevel == TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevelMax)
			jalriNor.Cs.Singleton<FlurryLogger>.Instance.Level_Play_First(TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevelMax.ToString());

        // These mode strings match the GameGlobalData constants. CAREER sends no mode event here.
        if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("ENDLESS"))
        {
            jalriNor.Cs.Singleton<FlurryLogger>.Instance.Endless_statistics();
        }
        else if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("TIME TRAIL"))
        {
            jalriNor.Cs.Singleton<FlurryLogger>.Instance.TimeTrial_statistics();
        }
        else if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("POLICE CHASE"))
        {
            jalriNor.Cs.Singleton<FlurryLogger>.Instance.PoliceChase_statistics();
        }
	}

	/// <summary>
	/// A time scale of 0 halts physics, deltaTime motion and Invoke timers such as CountGameTime;
	/// resuming always sets 1. The same flag goes to every subsystem, so true and false calls must
	/// come in pairs.
	/// </summary>
	public void GamePause(bool state)
	{
		if (state)
		{
			Time.timeScale = 0;
			gameState = GameState.Pause;
		}
		else
		{
			Time.timeScale = 1;
			gameState = GameState.Runing;
		}

		TUSingleton<AudioManager>.Singleton.PauseAll (state);
		TUSingleton<MotorManager>.Singleton.MotorPause (state);
		TUSingleton<MotorManager>.Singleton.MonitorPause (state);
		TUSingleton<MissionInfoManager>.Singleton.MissionPause (state);
	}

	/// <summary>
	/// The result is stored even when a continue is offered. Example: a first Overtime with
	/// relifeCount 0 shows ContinuePage and ends nothing. Any other result, or an Overtime once
	/// relifeCount has reached 2, goes to settlement.
	/// </summary>
	public void GameOver(GameResultState state)
	{
		gameResultState = state;
		if(state == GameResultState.Overtime && relifeCount < 2)
		{
			TTUIPage.ShowPage<ContinuePage>();
		}
		else
		{
			isReadySettlement = true;

			DelaySettlement();
		}
	}

    public void DelaySettlement()
    {
		// Brakes the motor, then starts a 0.5 mask transition whose callback is GameSettlement.
		TUSingleton<MotorManager>.Singleton.BrakePress(true);

		TUSingleton<MaskTransfer>.Singleton.OnShow(MaskTransfer.TransferType.Settlement,0.5f,GameSettlement);
    }

	private void GameSettlement()
	{
		GameStop ();
		// GameStop runs first so the page reads finished scores and cash.
		TTUIPage.ShowPage<SettlementPage> ();
	}

	/// <summary>
	/// GameStop calls this only on a win.
	/// </summary>
	public void CalculationTotalScore()
	{
		float timeLeft = TUSingleton<SmartTimer>.Singleton.SurplusTime(SmartTimer.TimerName.GameMonitor);
		// A timer that has run past its end returns a negative value; the clamp keeps
		// timeLeftScore at 0.
		if(timeLeft < 0)
		{
			timeLeft = 0;
		}
		timeLeftScore = Mathf.CeilToInt(timeLeft *1000);

		elapsedTimeScore = Mathf.CeilToInt(TUSingleton<MotorManager>.Singleton.userMotor.motor.runedTime * 100);
        highSpeedScore = Mathf.CeilToInt(TUSingleton<MotorManager>.Singleton.userMotor.motor.curHighSpeed * 100);
		// Each overtake is worth 500 points.
		overtakeScore = Mathf.CeilToInt(TUSingleton<MotorManager>.Singleton.userMotor.monitor.overtakeNum * 500);

		if(TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("CAREER"))
		{
			totalScore = Mathf.CeilToInt(timeLeftScore + highSpeedScore + overtakeScore);
		}
		else
		{
			totalScore = Mathf.CeilToInt(elapsedTimeScore + highSpeedScore + overtakeScore);
        }
		if(TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("CAREER"))
		{
			// Only CAREER stores a best score, and the return value decides isNewRecord.
			isNewRecord = TUSingleton<MissionParse>.Singleton.SetCurrentMissionBestScore( Mathf.CeilToInt(totalScore) );
		}
		else
		{
			isNewRecord = false;
		}

		// Stars come from the rounded score in every mode.
		starNum = TUSingleton<MissionParse>.Singleton.GetMissionStarLevelByScore( Mathf.CeilToInt(totalScore) );
    }

	/// <summary>
	/// Ends the ride. Experience, score and cash are settled before the subsystems stop, and the
	/// settlement page reads them afterwards.
	/// </summary>
	private void GameStop () {
		if(TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("POLICE CHASE"))
		{
			GameContext.Instance.police_chase_times ++;
		}
		else if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("ENDLESS"))
		{
			GameContext.Instance.endless_times ++;
		}
		else if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals ("TIME TRAIL"))
		{
			GameContext.Instance.time_trial_times ++;
		}

		Debug.Log("1111");

		int totalExp = Mathf.CeilToInt(totalAddExp);
		// Experience is granted even when the ride failed.
		TUSingleton<UserInfoParse>.Singleton.Add(totalExp);

		if (gameResultState == GameResultState.Successful)
		{
			CalculationTotalScore ();
		}
		else
		{
			starNum = 0;
			timeLeftScore = 0;
			elapsedTimeScore = 0;
			highSpeedScore = 0;
			totalScore = 0;
			isNewRecord = false;
		}

		// While userMissionLevelMax is still 0, every settled ride, won or lost, logs
		// tutorial-stage completion.
		if(TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevelMax == 0)
			jalriNor.Cs.Singleton<FlurryLogger>.Instance.TutorialStage_Complete();
		
		if (gameResultState == GameResultState.Successful)
		{
			if(TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("CAREER"))
			{
				// The mission reward is added before the sum, so it is part of totalCash.
				missionCash += TUSingleton<MissionParse>.Singleton.GetCurrentMissionRewardCash();

				totalCash = tatolDisCash + highSpeedCash + overtakeCash + bonusCash + catchCarCash + oppositeDirectionCash + missionCash;
				
				// Progress moves only while the highest level is below the mission count.
				if(TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevelMax < TUSingleton<MissionParse>.Singleton.mMissionParseInfo.Count)
				{
					TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevel++;

					// Example: with a max of 4, winning level 4 moves the level to 5, which is
					// above the max, so the max becomes 5 and the full cash is paid. Winning level
					// 2 moves it to 3, which is not above 4, so totalCash drops to a tenth.
					if(TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevel > TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevelMax)
					{
						jalriNor.Cs.Singleton<FlurryLogger>.Instance.Level_Complete_First(TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevelMax.ToString());
						TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevelMax = TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevel;
					}
					else
					{
						totalCash *= 0.1f;
					}
				}
			}
			else
			{
				// Outside CAREER the cash is the star bonus for the rounded score, not the tallied
				// cash.
				totalCash = TUSingleton<MissionParse>.Singleton.GetMissionStarBounusByScore( Mathf.CeilToInt(totalScore) ).num;
			}
		}
		else
		{
			// A failed ride pays nothing, and every tally is zeroed so the settlement page shows
			// 0.
			tatolDisCash=0;
			highSpeedCash=0;
			overtakeCash=0;
			bonusCash=0;
			catchCarCash=0;
			oppositeDirectionCash=0;
			missionCash=0;
			totalCash=0;

			jalriNor.Cs.Singleton<FlurryLogger>.Instance.Level_Failed(TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevel.ToString());
		}

		// The state becomes Stop before the subsystems are stopped.
		gameState = GameState.Stop;

		TUSingleton<AudioManager>.Singleton.StopAll ();
		TUSingleton<MotorManager>.Singleton.MotorStop ();
		TUSingleton<MotorManager>.Singleton.MonitorStop ();
		TUSingleton<MissionInfoManager>.Singleton.MissionStop ();
		TUSingleton<TimeOfDayControllor>.Singleton.Stop ();
	}


	#endregion
}
