/*
 * Runs the main menu page built from the "UI/mainpanel" prefab. Awake finds each button once and
 * binds its click handler, Active re-evaluates the garage and upgrade buttons and the shared top
 * bar on every showing, and UpdateStart re-checks the play button. The garage and upgrade buttons
 * stay greyed and disabled until the player reaches level 2 or has a cleared mission. Their "new"
 * markers show until the matching tutorial flag is set. NetOkShow does its work once per page
 * instance and may pop up the daily reward or flash sale page. The arrow callbacks move the
 * selected motorbike to the nearest owned one.
 */
using UnityEngine;
using wh.Utility;

public class MainPage : TTUIPage
{
    /// <summary>
    /// The base arguments make this a normal layer-0 page that hides other pages while shown.
    /// </summary>
    public MainPage() : base(UIType.Normal, UIMode.HideOther, UILife.UnGlobal, UILayer.LAYER0)
    {
        prefabName = "UI/mainpanel";
    }
    public override void Awake()
    {
        base.Awake();
        // The top bar instance is cached here and reused by Active, so Awake must have run before
        // Active; the Init calls only locate widgets and attach handlers.
        commonTopPage = GetPageInstance<CommonTopPage>();
        InitFlashSale();
        InitDailyBonus();
        InitGarage();
        InitUpgrade();
        InitPlay();
    }
    public override void Active()
    {
        base.Active();
        TUSingleton<GarageControllor>.Singleton.ChangeMotoCenter(true, true);
        FreshFlashSale();
        FreshGarage();
        FreshUpgrade();
        
        // On every showing the top bar gets its back and more-game buttons, the "MAIN" title and a
        // fresh money display, so balances changed on other pages appear. The bottom bar page is
        // closed.
        commonTopPage.HideSetBackMoreGameBtn(false);
        commonTopPage.FreshPageName("MAIN");
        commonTopPage.FreshMoney();
        ClosePage<CommonDownPage>();
    }
    public override void UpdateStart()
    {
        base.UpdateStart();
        // The play button follows whether the currently selected bike is owned, so selecting an
        // unowned bike disables it.
        FreshPlayButton();
    }
    private bool CheckNet()
    {
        // Gates the daily bonus and flash sale buttons; when this returns false a click only logs
        // and opens nothing.
        return TUGlobalSingleton<galmetra.SDK.SDKConnect>.Singleton.IsNetworkOk();
    }
    #region daily bonus

    private UIButton dailyBtn;
    private void InitDailyBonus()
    {
        // EventDelegate.Set replaces any earlier handlers on the list, so each button ends up with
        // exactly this one click action.
        dailyBtn = transformCached.FindChild("main_daily_button").gameObject.AddButton();
        EventDelegate.Set(dailyBtn.onClick, () =>
        {
            TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button", false, 1f, 1f);
            if (CheckNet())
            {
                ShowPage<DailyRewardPage>();
            }
            else
            {
                Debugger.Log("net is not connect!");
            }
        });
    }

    #endregion

    #region flash_sale

    private UIButton flashSaleBtn;
    private ParticleSystem flashSalePS;
    private UILabel flashSaleText;

    private void InitFlashSale()
    {
        var flashSale = transformCached.FindChild("main_flashSale_button");
        flashSaleBtn = flashSale.gameObject.AddButton();
        // The particle child under the flash sale button is toggled by ShowFlashSale together with
        // effect slot 1.
        flashSalePS = flashSale.FindChild("tegoutexiao").GetComponent<ParticleSystem>();
        flashSaleText = flashSaleBtn.transform.FindChild("main_flashSale_button_txt").GetComponent<UILabel>();
        EventDelegate.Set(flashSaleBtn.onClick, () =>
        {
            if (CheckNet())
            {
                ShowPage<FlashSalePage>();
            }
            else
            {
                Debugger.Log("net is not connect!");
            }
            TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button", false, 1f, 1f);
        });
    }
    private void FreshFlashSale()
    {
        // Passes the button label and an NGUI white colour tag so FlashSalePage can write the
        // button text.
        FlashSalePage.Init(flashSaleText, "[FFFFFF]");
    }
    public void ShowFlashSale(bool state)
    {
        effectItem.Play(1, state);
        flashSalePS.enableEmission = state;
    }
    #endregion

    #region garage

    private UIButton garageBtn;
    private UISprite garageBtnSp;
    private UISprite garageTip;

    private void InitGarage()
    {
        garageBtn = transformCached.FindChild("main_garage_button").gameObject.AddButton();
        garageBtnSp = garageBtn.GetComponent<UISprite>();
        garageTip = garageBtn.transform.FindChild("main_garage_new").GetComponent<UISprite>();
        EventDelegate.Set(garageBtn.onClick, () =>
        {
            TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button", false, 1f, 1f);
            ShowPage<GaragePage>();
            // The first garage visit sets the tutorial flag, so FreshGarage hides the "new" marker
            // the next time this page becomes active.
            if (TUGlobalSingleton<GameGlobalData>.Singleton.tutorialGarage == false)
            {
                TUGlobalSingleton<GameGlobalData>.Singleton.tutorialGarage = true;
            }
        });
    }
    private void FreshGarage()
    {
        // Example: userLevel 1 gives a grey, disabled button with no marker; userLevel 2 or more
        // gives a white, enabled button whose marker shows while tutorialGarage is still false.
        if (TUSingleton<UserInfoParse>.Singleton.userLevel >= 2)
        {
            garageTip.enabled = !TUGlobalSingleton<GameGlobalData>.Singleton.tutorialGarage;
            garageBtn.enabled = true;
            garageBtnSp.color = Color.white;
        }
        else
        {
            garageTip.enabled = false;
            garageBtn.enabled = false;
            garageBtnSp.color = Color.grey;
        }
    }
    #endregion

    #region upgrade

    private UIButton upgradeBtn;
    private UISprite upgradeBtnSp;
    private UISprite upgradeTip;

    private void InitUpgrade()
    {
        upgradeBtn = transformCached.FindChild("main_upgrade_button").gameObject.AddButton();
        upgradeBtnSp = upgradeBtn.GetComponent<UISprite>();
        upgradeTip = upgradeBtn.transform.FindChild("main_upgrade_new").GetComponent<UISprite>();
        EventDelegate.Set(upgradeBtn.onClick, () =>
        {
            TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button", false, 1f, 1f);
            TUSingleton<UICommon>.Singleton.ShowUpgradePage(true);
        });
    }

    private void FreshUpgrade()
    {
        // Same pattern as the garage: with userMissionLevelMax 0 the button is grey and disabled,
        // and with 1 or more it is enabled and shows its marker until tutorialUpgrade is set.
        if (TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevelMax > 0)
        {
            upgradeTip.enabled = !TUGlobalSingleton<GameGlobalData>.Singleton.tutorialUpgrade;
            upgradeBtn.enabled = true;
            upgradeBtnSp.color = Color.white;
        }
        else
        {
            upgradeTip.enabled = false;
            upgradeBtn.enabled = false;
            upgradeBtnSp.color = Color.grey;
        }
    }

    #endregion

    #region play

    private UIButton playBtn;
    private UISprite playBtnSp;
    /// <summary>
    /// Makes NetOkShow act only once for the lifetime of this page instance.
    /// </summary>
    private bool isChecked = false;
    private CommonTopPage commonTopPage;

    private void InitPlay()
    {
        playBtn = transformCached.FindChild("main_play_button").gameObject.AddButton();
        playBtnSp = playBtn.GetComponent<UISprite>();
        EventDelegate.Set(playBtn.onClick, () =>
        {
            TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button", false, 1f, 1f);
            ShowPage<ModePage>();
        });
    }
    void FreshPlayButton()
    {
        // userMotoIndex must be a valid index into motorInfo, or this lookup throws.
        bool motoGot = TUSingleton<MotorParse>.Singleton.motorInfo[TUGlobalSingleton<GameGlobalData>.Singleton.userMotoIndex].got;
        playBtn.enabled = motoGot;
    }
    #endregion

    ///网络连接成功后显示
    public void NetOkShow()
    {
        // The first call sets the flag and continues; every later call returns at once.
        if (isChecked)
        {
            return;
        }
        else
        {
            isChecked = true;
        }

        // On the first game entry the pop-up waits until the garage scene has been visited at
        // least twice; on any other entry count it is always tried. Example: enterGameCount 1 with
        // garageSceneTimes 1 shows no pop-up, but the flash sale effect below is still evaluated.
        if (TUGlobalSingleton<GameGlobalData>.Singleton.enterGameCount == 1)
        {
            if (TUGlobalSingleton<GameGlobalData>.Singleton.garageSceneTimes >= 2)
            {
                ShowDaliyRewardOrFlashSale();
            }
        }
        else
        {
            ShowDaliyRewardOrFlashSale();
        }

        // Independently of the pop-up, the flash sale button effect is switched on whenever
        // FlashSalePage.Check passes; effect slot 2 is played on every first call.
        if (FlashSalePage.Check())
        {
            ShowFlashSale(true);
        }

        effectItem.Play(2, true);
    }

    void ShowDaliyRewardOrFlashSale()
    {
        // The daily reward takes priority. The flash sale pop-up is tried only while
        // isFlashSaleShowed is false, and the flag is set even when Check fails, so later calls do
        // not try again while it stays set.
        if (DailyRewardPage.Check())
        {
            ShowPage<DailyRewardPage>();
        }
        else if (TUGlobalSingleton<GameGlobalData>.Singleton.isFlashSaleShowed == false)
        {
            //if检测, 没有才弹出
            if (FlashSalePage.Check())
            {
                ShowPage<FlashSalePage>();
            }
            TUGlobalSingleton<GameGlobalData>.Singleton.isFlashSaleShowed = true;
        }
    }

    void ArrowLeftButtonCallback()
    {
        TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button", false, 1f, 1f);
        // Scans down from the bike before the current one to index 0 and selects the first owned
        // bike. Example: current 3, bike 2 not owned, bike 1 owned selects 1. If none is owned,
        // the index stays unchanged and no bike is reloaded.
        int index = TUGlobalSingleton<GameGlobalData>.Singleton.userMotoIndex - 1;
        bool can = false;
        for (int i = index; i >= 0; --i)
        {
            if (TUSingleton<MotorParse>.Singleton.motorInfo[i].got)
            {
                TUGlobalSingleton<GameGlobalData>.Singleton.userMotoIndex = i;
                can = true;
                break;
            }
        }
        if (can)
            TUSingleton<GarageControllor>.Singleton.LoadMotor();
    }

    void ArrowRightButtonCallback()
    {
        TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button", false, 1f, 1f);
        // Mirror of the left arrow, scanning upward to the last entry of motorInfo; past the end
        // nothing changes and no reload happens.
        int motoCount = TUSingleton<MotorParse>.Singleton.motorInfo.Count;
        int index = TUGlobalSingleton<GameGlobalData>.Singleton.userMotoIndex + 1;
        bool can = false;
        for (int i = index; i < motoCount; ++i)
        {
            if (TUSingleton<MotorParse>.Singleton.motorInfo[i].got)
            {
                TUGlobalSingleton<GameGlobalData>.Singleton.userMotoIndex = i;
                can = true;
                break;
            }
        }
        if (can)
            TUSingleton<GarageControllor>.Singleton.LoadMotor();
    }
}
