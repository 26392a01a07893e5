/*
 * Revive prompt: it pauses the game, offers to continue for coins and runs a 10-second countdown
 * whose bar drains from full to empty. Yes with enough coins spends them, closes the page, makes
 * the user's motor invincible unless the transfer page is active, and extends the monitor by 15
 * seconds. Yes without enough coins opens the gold shop. The flags set by these paths decide in
 * Hide whether the game is unpaused and whether settlement starts.
 */
using DG.Tweening;
using wh;
using jalriNor.Legion.Routers.Common;
using UnityEngine;
using jalriNor.Cs;

public class ContinuePage : TTUIPage
{
    /// <summary>
    /// Countdown length in seconds. It is also the divisor that turns the remaining time into the
    /// bar's 0 to 1 fill.
    /// </summary>
    private const float waitingTime = 10;

    public ContinuePage()
        : base(UIType.Normal, UIMode.HideOther, UILife.UnGlobal, UILayer.LAYER1)
    {
        this.prefabName = "UI/continuepanel";
    }

    public override void Awake()
    {
        base.Awake();
        yesBtn = transformCached.FindChild("continue_bg6/continue_buttons/continue_yes").gameObject.AddButton();
        noBtn = transformCached.FindChild("continue_bg6/continue_buttons/continue_no").gameObject.AddButton();
        timeProgress = transformCached.FindChild("continue_bg6/continue_left_time/continue_left_time_Progress/continue_left_timeline").GetComponent<UISprite>();

        spendCoin = yesBtn.transform.FindChild("continue_yes/continue_icon_txt").GetComponent<UILabel>();
        countDownTimetText = transformCached.FindChild("continue_bg6/continue_left_time/continue_left_time/continue_coin_number").GetComponent<UILabel>();

        EventDelegate.Set(yesBtn.onClick, () =>
        {
            if (TUGlobalSingleton<GameGlobalData>.Singleton.userCoin >= needCoin)
            {
                // This is set before the page closes so that Hide, which checks it, does not start
                // settlement.
                isContinue = true;
                TTUIPage.ClosePage(this);
                TUSingleton<UICommon>.Singleton.SpendCoin("Relive",this.needCoin);
                //复活判断 1.变形词复活(不判断是否无敌)2.这里判断复活
                TransferPage transferPage = TTUIPage.GetPageInstance<TransferPage>();
                if (transferPage == null || !transferPage.isActive())
                {
                    TUSingleton<MotorManager>.Singleton.userMotor.motor.Invincible();
                }

                TUSingleton<MotorManager>.Singleton.userMotor.monitor.ContinueMonitor(15f);
                TUSingleton<GameControllor>.Singleton.relifeCount++;
            }
            else
            {
                // isBuy only keeps the game paused when Hide runs; it does not skip settlement.
                isBuy = true;
                TUSingleton<UICommon>.Singleton.ShowShopPage(false);
            }
            TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button");
        });

        EventDelegate.Set(noBtn.onClick, () =>
        {
            TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button");
            TTUIPage.ClosePage(this);
        });
    }

    public override void Active()
    {
        base.Active();
        // All three flags are cleared on each activation, so an earlier showing cannot affect this
        // one's Hide.
        this.isContinue = false;
        this.isBuy = false;
        this.isPause = false;

        TUSingleton<GameControllor>.Singleton.GamePause(true);
        this.FreshSpendCoin();
        Waitting();
    }

    public override void UpdateStart()
    {
        base.UpdateStart();

        // The top bar is shown here and closed again in Hide, with back showing and settings
        // hidden.
        commonTopPage = TTUIPage.ShowPage<CommonTopPage>();
        commonTopPage.HideSetBackMoreGameBtn(true);
        commonTopPage.FreshPageName("CONTINUE");
    }

    public override void Hide()
    {
        base.Hide();
        TTUIPage.ClosePage<CommonTopPage>();
        // Resets the named timer so that a countdown still running stops with the page.
        TUSingleton<SmartTimer>.Singleton.Reset(SmartTimer.TimerName.ContinuePage);

        // With no flags set (no, or timeout) the game unpauses and settles. A continue unpauses
        // without settling. A shop trip from yes keeps the pause but still settles. isPause, set
        // by the top bar's shop buttons, skips both.
        if (!isBuy && !isPause)
        {
            TUSingleton<GameControllor>.Singleton.GamePause(false);
        }

        if (!isContinue && !isPause)
        {
            TUSingleton<GameControllor>.Singleton.DelaySettlement();
        }
    }

    //刷新花费的金币
    private void FreshSpendCoin()
    {
        // The price rises with revives used: 1 coin for the first and 3 for the second. For any
        // later count, needCoin keeps the value from the previous showing.
        if (TUSingleton<GameControllor>.Singleton.relifeCount == 0)
        {
            needCoin = 1;
        }
        else if (TUSingleton<GameControllor>.Singleton.relifeCount == 1)
        {
            needCoin = 3;
        }
        
        spendCoin.text = string.Format("{0}", needCoin);
        // Fixed text that matches the 15 seconds passed to ContinueMonitor.
        countDownTimetText.text = string.Format("+{0:N0}s", 15);
    }

    private UIButton yesBtn;
    private UIButton noBtn;
    private UISprite timeProgress;
    private UILabel spendCoin;
    private UILabel countDownTimetText;
    private int needCoin;
    private bool isContinue;
    private bool isBuy;
    public bool isPause;
    private CommonTopPage commonTopPage;

    private void Waitting()
    {
        // The timer ignores time scale. Every 0.1 s the fill becomes remaining/10, so 4 s left
        // gives 0.4. On completion the page closes with no flags set, as if no was pressed.
        TUSingleton<SmartTimer>.Singleton.SubscribePool(SmartTimer.TimerName.ContinuePage, waitingTime, false,TimeEventType.IngoreTimeScale)
                                       .SetIntervalTime(0.1f)
                                       .OnUpdate((TimeEvent e) => { timeProgress.fillAmount = e.surplusTime / waitingTime; })
                                       .OnComplete(() => { TTUIPage.ClosePage(this); })
                                       .Start();
    }
}
