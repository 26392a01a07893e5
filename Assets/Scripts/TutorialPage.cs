/*
 * Runs a fixed overlay that holds five tutorial panels: steering setup, overtake, overtake again,
 * overtake task and failed upgrade. Active hides all of them, and other code then shows or hides
 * each one through its bool property. The steering setup panel lets the player pick Lift or Button
 * steering, writes that choice to the global game data, and its OK button marks the tutorial done,
 * starts the countdown and hides the panel behind effect 1. Each overtake panel's background
 * button passes false to GamePause and hides its own panel. Showing the setup or overtake panel
 * records a tutorial start with the logger.
 */
using jalriNor.Unity;
using UnityEngine;

public class TutorialPage : TTUIPage
{
    class ButtonGroup
    {
        public UIButton     left;
        public GameObject   leftMask;
        public UIButton     right;
        public GameObject   rightMask;
    }

    ButtonGroup             steeringS = new ButtonGroup();
    ButtonGroup             throttleS = new ButtonGroup();
    ButtonGroup             voiceS = new ButtonGroup();

    GameObject              set;
    GameObject              overtake;
    GameObject              overtaketask;
    GameObject              overtakeAgain;
    GameObject              failedUpgrade;

    UIButton                setliftBtn;
    UIButton                setButtonBtn;
    UIButton                setOkBtn;

    public TutorialPage()
        : base(UIType.Fixed, UIMode.NoNeedBack, UILife.UnGlobal, UILayer.LAYER0)
    {
        prefabName = "UI/tutorialpanel";
    }

    /// <summary>
    /// Showing is immediate and selects Lift as the default choice. Hiding plays effect 1 and
    /// deactivates the panel only in its finished callback, so the panel stays visible while the
    /// effect runs.
    /// </summary>
    public bool setActive
    {
        get { return set.active; }
        set
        {
            if(value)
            {               
                jalriNor.Cs.Singleton<FlurryLogger>.Instance.Tutorial01_Start();
                set.SetActiveRecursively(true);
                SetSelectButtonCallback(true);
            }
            else
            {
                effectItem.Finished(1, () =>
                {
                    set.SetActiveRecursively(value);
                });
                effectItem.Play(1, true);
            }
        }
    }

    /// <summary>
    /// The tutorial start is logged only when the panel is shown, never when it is hidden.
    /// </summary>
    public bool overtakeActive
    {
        get { return overtake.active; }
        set 
        {
            if (value)
            {
                jalriNor.Cs.Singleton<FlurryLogger>.Instance.Tutorial02_Start();
            }            
            overtake.SetActiveRecursively(value);
        }
    }

    public bool overtaketaskActive
    {
        get { return overtaketask.active; }
        set { overtaketask.SetActiveRecursively(value); }
    }

    public bool overtakeAgainActive
    {
        get { return overtakeAgain.active; }
        set { overtakeAgain.SetActiveRecursively(value); }
    }

    public bool failedUpgradeActive
    {
        get { return failedUpgrade.active; }
        set { failedUpgrade.SetActiveRecursively(value); }
    }


    /// <summary>
    /// The child names must match the prefab; if FindChild returns null, the .gameObject access
    /// throws and the remaining bindings are skipped.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        //steering tutorial
        set = transformCached.FindChild("Set").gameObject;
        //overtake tutorial
        overtake = transformCached.FindChild("Overtake").gameObject;
        //overtake again tutorial
        overtakeAgain = transformCached.FindChild("OvertakeAgain").gameObject;
        //overtake task tutorial
        overtaketask = transformCached.FindChild("OvertakeTask").gameObject;
        //Upgrade Failed tutorial
        failedUpgrade = transformCached.FindChild("FailedUpgrade").gameObject;

        //Set
        setliftBtn = set.transform.FindChild("control/lift").gameObject.AddButton();
        setButtonBtn = set.transform.FindChild("control/button").gameObject.AddButton();
        setOkBtn = set.transform.FindChild("control/ok").gameObject.AddButton();
        // These two buttons only change the selection; the choice is kept only when OK is pressed.
        EventDelegate.Set(setliftBtn.onClick, () => { SetSelectButtonCallback(true); });
        EventDelegate.Set(setButtonBtn.onClick, () => { SetSelectButtonCallback(false); });
        // The order is: set the done flag, start the countdown, then hide, which plays the hiding
        // effect.
        EventDelegate.Set(setOkBtn.onClick, () =>
        {
            TUGlobalSingleton<GameGlobalData>.Singleton.tutorialSet = true;
            TUSingleton<CountDownManager>.Singleton.GameStartPlay();
            setActive = false;
        });

        //Overtake Btn
        Transform tsf = overtake.transform.FindChild("bg");
        UIButton overtakeBtn = tsf.gameObject.AddButton();
        EventDelegate.Set(overtakeBtn.onClick, () =>
        {
            // Passes false to GamePause before hiding, and the two handlers below follow the same
            // pattern.
            TUSingleton<GameControllor>.Singleton.GamePause(false);
            overtakeActive = false;
        });

        //Overtake Again Btn
        tsf = overtakeAgain.transform.FindChild("bg");
        UIButton overtakeAgainBtn = tsf.gameObject.AddButton();
        EventDelegate.Set(overtakeAgainBtn.onClick, () =>
        {
            TUSingleton<GameControllor>.Singleton.GamePause(false);
            overtakeAgainActive = false;
        });

        //Overtake task Btn
        tsf = overtaketask.transform.FindChild("bg");
        UIButton overtaketaskBtn = tsf.gameObject.AddButton();
        EventDelegate.Set(overtaketaskBtn.onClick, () =>
        {
            TUSingleton<GameControllor>.Singleton.GamePause(false);
            overtaketaskActive = false;
        });
    }

    /// <summary>
    /// Every panel is reset to hidden each time the page activates, so callers must set the
    /// properties after the page is shown.
    /// </summary>
    public override void Active()
    {
        base.Active();
        overtake.SetActiveRecursively(false);
        set.SetActiveRecursively(false);
        overtaketask.SetActiveRecursively(false);
        overtakeAgain.SetActiveRecursively(false);
        failedUpgrade.SetActiveRecursively(false);
    }

    /// <summary>
    /// Colors the chosen button yellow and the other white, and sets the throttle type to "Manual"
    /// whichever steering type is picked.
    /// </summary>
    void SetSelectButtonCallback(bool isLift)
    {
        if (isLift)
        {
            TUGlobalSingleton<GameGlobalData>.Singleton.steeringType = "Lift";
            ChangeChildColor(setliftBtn.transform, Color.yellow);
            ChangeChildColor(setButtonBtn.transform, Color.white);
        }
        else
        {
            TUGlobalSingleton<GameGlobalData>.Singleton.steeringType = "Button";
            ChangeChildColor(setliftBtn.transform, Color.white);
            ChangeChildColor(setButtonBtn.transform, Color.yellow);
        }
        TUGlobalSingleton<GameGlobalData>.Singleton.throttleType = "Manual";
    }

    /// <summary>
    /// Tints every active UISprite and UILabel on the transform and its children, including
    /// components on the transform itself.
    /// </summary>
    void ChangeChildColor(Transform tsf, Color col)
    {
        UISprite[] sps = tsf.GetComponentsInChildren<UISprite>();
        UILabel[] labs = tsf.GetComponentsInChildren<UILabel>();
        for(int i = 0; i < sps.Length; i++)
        {
            sps[i].color = col;
        }
        for(int i = 0; i < labs.Length; i++)
        {
            labs[i].color = col;
        }
    }
}
