/*
 * Drives the in-race HUD. Awake looks up the child widgets by path once and wires the touch
 * controls. Active replays the mission banner and lays out the controls for the current settings.
 * Update reads the player's motor, the timers and the mission state to redraw speed, remaining
 * time and mission progress. Touch handlers pass press and release to MotorManager and dim or
 * light their sprites, while other code pushes race events in through the public Nitrogen,
 * Overtake and CatchUpCar methods. Many branches depend on GameGlobalData.gameMode matching
 * "CAREER" or "TIME TRAIL".
 */
using UnityEngine;
using wh.Utility;

public class InGamePage : TTUIPage
{
    #region   Field

    /// <summary>
    /// Holds the three star sprites, filled by index in InitMissionInfo; UpdateMissionInfo enables
    /// the first starNum of them and disables the rest.
    /// </summary>
    private UISprite[] stars = new UISprite[3];

    private GameObject timeGo;
    private UILabel timeText;

    private UILabel speedText;

    private GameObject missionModeGo;
    private UILabel missionType;
    private UILabel missionIntroduce1;

    private GameObject missionInfoGo;
    private UILabel missionIntroduce;

    private UILabel timetrialTimeText;
    private UILabel gameScoreText;

    private UILabel continueOvertake;

    private UILabel targetCarTask;
    private UISprite targetCarIcon;
    private TweenProgress targetCarProgress;

    private Transform btnCtrTsf;
    private UIEventListener ctrRightPress;
    private UIEventListener ctrLeftPress;

    private UIEventListener whistlePress;

    private UIEventListener gasPress;
    private UIEventListener brakePress;

    private UISprite ctrRightSp;
    private UISprite ctrLeftSp;

    private UISprite gasSp;
    private UISprite brakeSp;

    private UIButton nitrogenBtn;
    private UISprite nitrogenProgressSp;
    private GameObject nitrogenEffect;

    private UILabel overtakeContent;
    private UISprite overtakeIcon;

    private TTUIEffectBubbling bubbingEffect;

    private UIButton pauseBtn;

    private TutorialPage tutorialPage;

    #endregion

    /// <summary>
    /// True while the TimeWarn timer is running, so UpdateGameTime subscribes that timer only once
    /// when time drops below 10 and resets it only once when time goes back up.
    /// </summary>
    private bool startWarnning;

    public InGamePage()
        : base(UIType.Normal, UIMode.HideOther, UILife.UnGlobal, UILayer.LAYER0)
    {
        prefabName = "UI/ingamepanel";
    }

    public override void Awake()
    {
        base.Awake();

        // These lookups fill the fields that Active (FreshSetting, FreshMissionInfo) and Update
        // read, so they must run first.
        InitPress();
        InitNitrogen();

        InitPauseButton();

        InitMissionInfo();
        InitGameTime();
        InitSpeed();

        InitOvertake();

        InitCatchUpCar();

        // UpdateSpeed and CatchUpCarShow set this page's tutorial flags when they pause the game
        // for a tutorial.
        tutorialPage = GetPageInstance<TutorialPage>();
        // The bottom hint plays only until the overtake tutorial has been seen; the first gas
        // press stops it.
        if (!TUGlobalSingleton<GameGlobalData>.Singleton.tutorialOvertake)
        {
            effectItem.Play((int)Enums.eTutorialInGame.BottomTips);
        }
    }

    public override void Active()
    {
        base.Active();

        // Hides the full-bar effect on every activation; it stays hidden until NitrogenShow
        // reports an amount of 1 or more.
        NitrogenFull(false);

        FreshMissionInfo();
        FreshSetting();
    }

    public override void Update()
    {
        base.Update();

        UpdatePress();

        // Nothing is redrawn until the user motor exists, and nothing while paused, so the HUD
        // freezes during a pause.
        if (TUSingleton<MotorManager>.Singleton.userMotor.motor == null)
            return;

        if (TUSingleton<GameControllor>.Singleton.gameState == GameState.Pause)
            return;

        UpdateMissionInfo();
        UpdateSpeed();
        UpdateGameTime();
    }

    void InitPauseButton()
    {
        pauseBtn = transformCached.FindChild("ingame_toppanel/ingame_pause").gameObject.AddButton();
        EventDelegate.Set(pauseBtn.onClick, () =>
        {
            // Clicks open the pause page only while the race is running; in any other state they
            // do nothing.
            if (TUSingleton<GameControllor>.Singleton.gameState == GameState.Runing)
            {
                TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button");
                ShowPage<PausePage>();
            }
        });
    }

    private void InitPress()
    {
        btnCtrTsf = transformCached.FindChild("ingame_buttons/ingame_control_panel");
        ctrLeftPress = MonoUtility.AddComponent<UIEventListener>(btnCtrTsf.FindChild("ingame_left_pic").gameObject);
        ctrRightPress = MonoUtility.AddComponent<UIEventListener>(btnCtrTsf.FindChild("ingame_right_pic").gameObject);

        ctrLeftSp = ctrLeftPress.GetComponent<UISprite>();
        ctrRightSp = ctrRightPress.GetComponent<UISprite>();

        whistlePress = MonoUtility.AddComponent<UIEventListener>(transformCached.FindChild("ingame_buttons/ingame_speaker_icon").gameObject);

        gasPress = MonoUtility.AddComponent<UIEventListener>(transformCached.FindChild("ingame_buttons/ingame_oil_panel").gameObject);
        // The highlight sprite is a child with the same name as the listener object; GasPress
        // turns it on only while the button is held.
        gasSp = gasPress.transform.FindChild("ingame_oil_panel").GetComponent<UISprite>();

        brakePress = MonoUtility.AddComponent<UIEventListener>(transformCached.FindChild("ingame_buttons/brake_buttons").gameObject);
        brakeSp = brakePress.transform.FindChild("brake_buttons").GetComponent<UISprite>();

        // NGUI calls onPress with true on touch down and false on release, so each handler sees
        // both edges of a press.
        UIEventListener.Get(gasPress.gameObject).onPress += GasPress;
        UIEventListener.Get(brakePress.gameObject).onPress += BrakePress;
        UIEventListener.Get(whistlePress.gameObject).onPress += WhistlePress;
        UIEventListener.Get(ctrRightPress.gameObject).onPress += RightPress;
        UIEventListener.Get(ctrLeftPress.gameObject).onPress += LeftPress;
    }

    void UpdatePress()
    {
    }

    void InitSpeed()
    {
        speedText = transformCached.FindChild("ingame_information/ingame_speed_panel/ingame_speed_num").GetComponent<UILabel>();
    }

    void UpdateSpeed()
    {
        float speed = TUSingleton<MotorManager>.Singleton.userMotor.motor.GetSpeed();
        // The raw float is printed with no rounding format.
        speedText.text = string.Format("{0}", speed);

        // In career mode, going above HIGH_SPEED pauses the game for a tutorial. The first
        // overtake tutorial comes first; only once its flag is set can the "again" tutorial on
        // mission level 3 fire. Each global flag is set to true at the same moment, so each pause
        // happens once.
        if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("CAREER"))
        {
            if (speed > GameGlobalData.HIGH_SPEED)
            {
                if (!TUGlobalSingleton<GameGlobalData>.Singleton.tutorialOvertake && !tutorialPage.overtakeActive)
                {
                    TUSingleton<GameControllor>.Singleton.GamePause(true);
                    tutorialPage.overtakeActive = true;
                    TUGlobalSingleton<GameGlobalData>.Singleton.tutorialOvertake = true;
                }
                else if (TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevel.Equals(3))
                {
                    if (!TUGlobalSingleton<GameGlobalData>.Singleton.tutorialOvertakeAgain && !tutorialPage.overtakeAgainActive)
                    {
                        TUSingleton<GameControllor>.Singleton.GamePause(true);
                        tutorialPage.overtakeAgainActive = true;
                        TUGlobalSingleton<GameGlobalData>.Singleton.tutorialOvertakeAgain = true;
                    }
                }
            }
        }
    }

    void InitGameTime()
    {
        timeGo = transformCached.FindChild("ingame_toppanel/ingame_mission_info/ingame_mission_introduce/ingame_mission_time_txt").gameObject;
        timeText = timeGo.transform.GetComponent<UILabel>();
    }

    void UpdateGameTime()
    {
        // Only career and time-trial modes show a countdown; in other modes both time labels are
        // left untouched.
        if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("CAREER") || TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("TIME TRAIL"))
        {
            float time = TUSingleton<SmartTimer>.Singleton.SurplusTime(SmartTimer.TimerName.GameMonitor);
            // Negative time is clamped to 0, so the label never shows a value below zero.
            if (time < 0)
            {
                time = 0;
            }
            // Below 10 seconds the text turns red. For example, 9.46 becomes "[FF0000]9.5[-] s",
            // where [-] ends the NGUI colour tag.
            if (time < 10)
            {
                if (!startWarnning)
                {
                    startWarnning = true;
                    if (startWarnning)
                    {
                        // The TimeWarn timer's OnUpdate callback restarts the danger-tip effect
                        // for the current mode; calling Reset before Play replays it from the
                        // start each tick.
                        TUSingleton<SmartTimer>.Singleton.SubscribePool(SmartTimer.TimerName.TimeWarn, 10).SetIntervalTime(1, null)
                        .OnUpdate(() =>
                            {
                                if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("CAREER"))
                                {
                                    effectItem.Reset((int)Enums.eInGameEffect.DangerTip);
                                    effectItem.Play((int)Enums.eInGameEffect.DangerTip);
                                }
                                else
                                {
                                    effectItem.Reset((int)Enums.eInGameEffect.DangerTipInTime);
                                    effectItem.Play((int)Enums.eInGameEffect.DangerTipInTime);
                                }
                            }).Start();
                    }
                }
                // Career mode writes to the countdown label under the mission intro, and time
                // trial writes to the label in the stars panel.
                if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("CAREER"))
                {
                    timeText.text = string.Format("[FF0000]{0:N1}[-] s", time);
                }
                else
                {
                    timetrialTimeText.text = string.Format("[FF0000]{0:N1}[-] s", time);
                }
            }
            else
            {
                // Once time is 10 or more again, the warning timer is stopped and the flag
                // cleared, so the warning can start again if time falls back below 10.
                if (startWarnning)
                {
                    TUSingleton<SmartTimer>.Singleton.Reset(SmartTimer.TimerName.TimeWarn);
                    startWarnning = false;
                }

                if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("CAREER"))
                {
                    timeText.text = string.Format("[00FF00]{0:N1}[-] s", time);
                }
                else
                {
                    timetrialTimeText.text = string.Format("[00FF00]{0:N1}[-] s", time);
                }
            }
        }
    }

    void InitMissionInfo()
    {
        missionInfoGo = transformCached.FindChild("ingame_toppanel/ingame_mission_info").gameObject;
        missionIntroduce = missionInfoGo.transform.FindChild("ingame_mission_introduce/ingame_mission_introduce_txt").GetComponent<UILabel>();
        for (int i = 0; i < stars.Length; i++)
        {
            // Child names are numbered from 1, so the paths run from star1 to star3.
            string starStr = string.Format("ingame_mission_stars/ingame_mission_star/ingame_mission_star{0}", (i + 1));
            stars[i] = missionInfoGo.transform.FindChild(starStr).GetComponent<UISprite>();
        }
        timetrialTimeText = missionInfoGo.transform.FindChild("ingame_mission_stars/ingame_mission_time_txt").GetComponent<UILabel>();
        gameScoreText = missionInfoGo.transform.FindChild("ingame_mission_stars/ingame_mission_score_txt").GetComponent<UILabel>();

        missionModeGo = transformCached.FindChild("ingame_mode").gameObject;
        missionType = missionModeGo.transform.FindChild("ingame_mode_txt").GetComponent<UILabel>();
        missionIntroduce1 = missionModeGo.transform.FindChild("ingame_mode_txt1").GetComponent<UILabel>();
    }

    void FreshMissionInfo()
    {
        if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("CAREER"))
        {
            // Career mode plays the mission banner effect. Other modes hide the career mode banner
            // first and play the timed variant.
            effectItem.Play((int)Enums.eInGameEffect.MissionInfo);
        }
        else
        {
            missionModeGo.SetActiveRecursively(false);
            effectItem.Play((int)Enums.eInGameEffect.MissionInfoInTime);
        }
    }

    void UpdateMissionInfo()
    {
        if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("CAREER"))
        {
            string introduce = string.Empty;
            string currentMissionType = TUSingleton<MissionParse>.Singleton.GetCurrentMissionType();
            // For Finish and xKM missions, the progress shown is the share of the current segment
            // covered. With a requirement of 5, limitTime 5 and a mileage of 2530: aveDistance is
            // 1000, distance is clamp(2500, 1, 5000) = 2500, rate is 0.5 (shown as 50%) and
            // spendCount is ceil(2.5) − 1 = 2. Finish shows "50%[2/5]" with the 2 in red.
            if (currentMissionType.Equals("Finish") || currentMissionType.Equals("xKM"))
            {
                int limitTime = TUSingleton<MissionParse>.Singleton.GetOneKilometerLimitTimeLength();
                float aveDistance = TUSingleton<MissionParse>.Singleton.GetCurrentMissionRequirement() / limitTime * 1000f;
                // The mileage is offset by 30. The lower bound of 1 keeps spendCount at 0 at the
                // start, and the upper bound caps it at limitTime segments.
                float distance = Mathf.Clamp(TUSingleton<MotorManager>.Singleton.userMotor.motor.mileage - 30, 1f, limitTime * aveDistance);
                float oneKilometerRate = (distance % aveDistance) / aveDistance;

                int spendCount = Mathf.CeilToInt(distance / aveDistance) - 1;
                if (currentMissionType.Equals("Finish"))
                {
                    introduce = string.Format("{0}%[[FF0000]{1}[-]/{2}]", Mathf.CeilToInt(oneKilometerRate * 100), spendCount, limitTime);
                }
                else if (currentMissionType.Equals("xKM"))
                {
                    introduce = string.Format("{0}%", Mathf.CeilToInt(oneKilometerRate * 100));
                }
            }
            else if (currentMissionType.Equals("Overtake"))
            {
                // Overtake and Combo missions read their counters from the motor's monitor, cast
                // to the matching monitor type, and show them as current/target, for example
                // "3/5".
                MotorMonitorOvertake monitorOvertake = TUSingleton<MotorManager>.Singleton.userMotor.monitor as MotorMonitorOvertake;
                introduce = string.Format("{0}/{1}", monitorOvertake.overtakeNum, monitorOvertake.targetOvertakeNum);
            }
            else if (currentMissionType.Equals("Combo"))
            {
                MotorMonitorCombo monitorCombo = TUSingleton<MotorManager>.Singleton.userMotor.monitor as MotorMonitorCombo;
                introduce = string.Format("{0}/{1}", monitorCombo.continueOvertakeNum, monitorCombo.targetOvertakeNum);
            }
            // The label shows the mission intro followed by the green progress string. The two
            // banner labels repeat the mission type and intro.
            missionIntroduce.text = string.Format("{0}:[00FF00]{1}[-]", TUSingleton<MissionParse>.Singleton.GetCurrentMissionIntroduce(), introduce);
            missionType.text = string.Format("{0}", TUSingleton<MissionParse>.Singleton.GetCurrentMissionType());
            missionIntroduce1.text = string.Format("{0}", TUSingleton<MissionParse>.Singleton.GetCurrentMissionIntroduce());
        }
        else
        {
            // Outside career mode, the time label in the stars panel is shown only in time trial.
            if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("TIME TRAIL"))
            {
                timetrialTimeText.enabled = true;
            }
            else
            {
                timetrialTimeText.enabled = false;
            }
            // The score is recomputed every frame before starNum and totalScore are read below.
            TUSingleton<GameControllor>.Singleton.CalculationTotalScore();

            int n = TUSingleton<GameControllor>.Singleton.starNum;
            for (int i = 0; i < stars.Length; i++)
            {
                if (i < n)
                {
                    stars[i].enabled = true;
                }
                else
                {
                    stars[i].enabled = false;
                }
            }
            // n is capped at 2 so that 2 - n stays between 0 and 2. With starNum 0 the label uses
            // condition[2], with 1 it uses condition[1], and with 2 or more it uses condition[0].
            // For example, starNum 1 and a score of 1234.2 show "1235/condition[1]".
            if (n > 2)
            {
                n = 2;
            }
            gameScoreText.text = string.Format("{0}/{1}", Mathf.CeilToInt(TUSingleton<GameControllor>.Singleton.totalScore), TUSingleton<MissionParse>.Singleton.GetCurrentMissionStarCondition()[2 - n]);

        }
    }

    public void FreshSetting()
    {
        // The left/right steering buttons appear only with button steering. The right button's
        // NGUI anchor offset is a fraction of its container's width.
        if (TUGlobalSingleton<GameGlobalData>.Singleton.steeringType == "Button")
        {
            btnCtrTsf.gameObject.SetActiveRecursively(true);
            UIAnchor anchor = ctrRightPress.GetComponent<UIAnchor>();
            if (TUGlobalSingleton<GameGlobalData>.Singleton.throttleType == "Auto")
            {
                anchor.relativeOffset.x = 0.25f;
            }
            else
            {
                anchor.relativeOffset.x = 0.25f;
            }
        }
        else
        {
            btnCtrTsf.gameObject.SetActiveRecursively(false);
        }

        // The brake is released first. In Auto mode this also calls MotorManager.GasPress(true),
        // and the GasPress call below then keeps the throttle held and hides the gas button. In
        // manual mode the gas is released and its button shown.
        BrakePress(null, false);
        brakePress.gameObject.SetActiveRecursively(true);
        if (TUGlobalSingleton<GameGlobalData>.Singleton.throttleType == "Auto")
        {
            GasPress(null, true);
            gasPress.gameObject.SetActiveRecursively(false);
        }
        else
        {
            GasPress(null, false);
            gasPress.gameObject.SetActiveRecursively(true);
        }
    }
    #region Nitrogen

    void InitNitrogen()
    {
        nitrogenBtn = transformCached.FindChild("ingame_buttons/ingame_speedup").gameObject.AddButton();
        nitrogenProgressSp = nitrogenBtn.GetComponent<UISprite>();
        nitrogenEffect = nitrogenBtn.transform.FindChild("jiasutishi").gameObject;

        // EventDelegate.Set replaces any delegates already on onClick instead of adding to them.
        EventDelegate.Set(nitrogenBtn.onClick, NitrogenCallback);
    }

    void NitrogenFull(bool state)
    {
        // The effect is toggled only when its state changes, so repeated calls with the same value
        // do nothing.
        if (nitrogenEffect.active != state)
        {
            nitrogenEffect.SetActiveRecursively(state);
        }
    }

    /// <summary>
    /// amount is the bar's fill fraction. The full effect shows only at 1 or above, so 0.99 fills
    /// almost the whole bar but keeps it hidden.
    /// </summary>
    public void NitrogenShow(float amount)
    {
        nitrogenProgressSp.fillAmount = amount;
        if (amount < 1)
        {
            NitrogenFull(false);
        }
        else
        {
            NitrogenFull(true);
        }
    }

    #endregion

    #region Overtake
    void InitOvertake()
    {
        Transform tf = transformCached.FindChild("ingame_combo");
        continueOvertake = tf.FindChild("ingame_surpass_it").GetComponent<UILabel>();
        bubbingEffect = new TTUIEffectBubbling(transformCached.FindChild("Tips"));
    }

    public void OvertakeTip(string iconName, string content)
    {
        bubbingEffect.BubblingPlay((int)Enums.eInGameEffect.OvertakeTip, iconName, content);
    }

    public void ContinueOvertakeShow()
    {
        // Unity's object bool check skips the update if the label has been destroyed.
        if (continueOvertake)
        {
            var userMotor = TUSingleton<MotorManager>.Singleton.userMotor;
            continueOvertake.text = string.Format("COMBO x{0}", userMotor.monitor.continueOvertakeNum);

            // When ComboEnd finishes, this callback clears the combo count and plays the Combo
            // effect with false. Each call restarts ComboEnd with Reset then Play, so a new
            // overtake restarts that countdown.
            effectItem.Finished((int)Enums.eInGameEffect.ComboEnd, delegate()
            {
                userMotor.monitor.continueOvertakeNum = 0;
                effectItem.Play((int)Enums.eInGameEffect.Combo, false);
            });

            effectItem.Reset((int)Enums.eInGameEffect.ComboEnd);
            effectItem.Play((int)Enums.eInGameEffect.ComboEnd);

            effectItem.Play((int)Enums.eInGameEffect.Combo);
        }
    }

    #endregion

    #region Overtake

    void InitCatchUpCar()
    {
        targetCarTask = transformCached.FindChild("ingame_mission/ingame_surpass_it").GetComponent<UILabel>();
        targetCarIcon = transformCached.FindChild("ingame_mission/ingame_mission_car").GetComponent<UISprite>();
        targetCarProgress = transformCached.FindChild("ingame_mission/ingame_mission_progress").GetComponent<TweenProgress>();
    }

    /// <summary>
    /// With state true, the page shows the target car, its icon and a progress tween lasting t; in
    /// career mode it also pauses once for the overtake-task tutorial. With state false, it shows
    /// SUCCESS or FAILED and then hides the panel.
    /// </summary>
    public void CatchUpCarShow(bool state, bool isSuccessful, string iconName = "", float t = 0)
    {
        if (state)
        {
            if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("CAREER") && !TUGlobalSingleton<GameGlobalData>.Singleton.tutorialOvertakeTask)
            {
                TUSingleton<GameControllor>.Singleton.GamePause(true);
                tutorialPage.overtaketaskActive = true;
                TUGlobalSingleton<GameGlobalData>.Singleton.tutorialOvertakeTask = true;
            }

            targetCarIcon.spriteName = iconName;
            targetCarTask.text = "OVERTAKE IT !";
            targetCarProgress.duration = t;
            effectItem.Play((int)Enums.eInGameEffect.CarMission);
        }
        else
        {
            if (isSuccessful)
            {
                targetCarTask.text = "SUCCESS !";
            }
            else
            {
                targetCarTask.text = "FAILED !";
            }
            // The CarTaskUI timer is reset before a new 2-unit one is subscribed, which drops any
            // hide still pending from an earlier result; when it completes, the CarMission effect
            // is played with false.
            if (TUSingleton<SmartTimer>.Singleton)
            {
                TUSingleton<SmartTimer>.Singleton.Reset(SmartTimer.TimerName.CarTaskUI);
                TUSingleton<SmartTimer>.Singleton.SubscribePool(SmartTimer.TimerName.CarTaskUI, 2, false, TimeEventType.Time).OnComplete(() =>
                {
                    effectItem.Play((int)Enums.eInGameEffect.CarMission, false);
                }).Start();
            }
        }
    }

    #endregion

    #region Callback

    void NitrogenCallback()
    {
        // A nitrogen click only forwards to MotorManager; this page changes the bar only through
        // NitrogenShow.
        TUSingleton<MotorManager>.Singleton.SpeedUpPress();
    }

    void WhistlePress(GameObject button, bool isPress)
    {
        TUSingleton<MotorManager>.Singleton.WhistlePress(isPress);
    }

    void GasPress(GameObject button, bool isPress)
    {
        if (isPress)
        {
            // The first gas press stops the bottom hint until the overtake tutorial is done.
            if (!TUGlobalSingleton<GameGlobalData>.Singleton.tutorialOvertake)
            {
                effectItem.Stop((int)Enums.eTutorialInGame.BottomTips);
            }
        }
        gasSp.enabled = isPress;

        // In Auto mode, gas and brake are always opposite: pressing gas releases the brake, and
        // releasing gas applies it.
        if (TUGlobalSingleton<GameGlobalData>.Singleton.throttleType == "Auto")
        {
            TUSingleton<MotorManager>.Singleton.GasPress(isPress);
            TUSingleton<MotorManager>.Singleton.BrakePress(!isPress);
        }
        else
        {
            TUSingleton<MotorManager>.Singleton.GasPress(isPress);
        }
    }

    void BrakePress(GameObject button, bool isPress)
    {
        brakeSp.enabled = isPress;

        // In Auto mode, pressing brake cuts the gas and releasing brake applies the gas again,
        // which is how the automatic throttle resumes.
        if (TUGlobalSingleton<GameGlobalData>.Singleton.throttleType == "Auto")
        {
            TUSingleton<MotorManager>.Singleton.BrakePress(isPress);
            TUSingleton<MotorManager>.Singleton.GasPress(!isPress);
        }
        else
        {
            TUSingleton<MotorManager>.Singleton.BrakePress(isPress);
        }
    }
    void RightPress(GameObject button, bool isPress)
    {
        // The button is dimmed to half alpha while held and restored on release.
        if (isPress)
        {
            ctrRightSp.alpha = 0.5f;
        }
        else
        {
            ctrRightSp.alpha = 1f;
        }

        TUSingleton<MotorManager>.Singleton.RightPress(isPress);
    }

    void LeftPress(GameObject button, bool isPress)
    {
        if (isPress)
        {
            ctrLeftSp.alpha = 0.5f;
        }
        else
        {
            ctrLeftSp.alpha = 1f;
        }

        TUSingleton<MotorManager>.Singleton.LeftPress(isPress);
    }

    #endregion
}
