/*
 * Seven-day login reward page: it reads the reward table, draws each day's state from
 * DailyBonusProvider, and lets the player claim the one day marked claimable. Check is a static
 * gate that must run first: it updates the provider for the current time and reports whether a
 * reward can be claimed while the network is up. Claiming records the day, grants coin or cash,
 * refreshes the top bar and closes the page. Hiding the page offers the flash sale once.
 */
using jalriNor.Excel;
using jalriNor.Legion.Routers;
using jalriNor.Legion.Routers.Common;
using System.Collections.Generic;
using wh.Utility;

public class DailyRewardPage : TTUIPage
{
    private class RewardInfo
    {
        public UISprite stateBg;
        public UnityEngine.GameObject stateOk;
        public UISprite icon;
        public UILabel day;
        public UILabel num;
        public UIButton btn;
    }
    public DailyRewardPage()
        : base(UIType.Normal, UIMode.HideOther, UILife.UnGlobal, UILayer.LAYER1)
    {
        this.prefabName = "UI/meiridenglupanel";
    }
    public override void Awake()
    {
        base.Awake();
        // Rows are used by position: row i holds day i+1's icon, amount and reward type, so the
        // table needs at least seven rows.
        daiyRewardInfo = RouterDefault.ModelIns.SelectAll<DailyRewardInfo>();

        InitReward();
        getBtn = transformCached.FindChild("meiridenglu_get").gameObject.AddButton();
        getBtnSp = getBtn.GetComponent<UISprite>();
        EventDelegate.Set(getBtn.onClick, () =>
        {
            GetCallback();
        });
    }

    public override void Active()
    {
        base.Active();
        commonTopPage = GetPageInstance<CommonTopPage>();
        commonTopPage.HideSetBackMoreGameBtn(true);
        commonTopPage.FreshPageName("7 DAYS");
        Check();
    }
    public override void Hide()
    {
        base.Hide();
        ShowFlashSale();
    }

    private void ShowFlashSale()
    {
        // The flag is set whether or not the sale is shown, so this offer happens at most once
        // while the flag stays set.
        if (!TUGlobalSingleton<GameGlobalData>.Singleton.isFlashSaleShowed)
        {
            if (FlashSalePage.Check()) TTUIPage.ShowPage<FlashSalePage>();
            TUGlobalSingleton<GameGlobalData>.Singleton.isFlashSaleShowed = true;
        }
    }

    private List<DailyRewardInfo> daiyRewardInfo;

    private UIButton getBtn;
    private UISprite getBtnSp;

    private UnityEngine.Transform rewardsTsf;

    private CommonTopPage topPage;
    private RewardInfo[] rewardInfos;

    private void InitReward()
    {
        rewardsTsf = transformCached.FindChild("meiridenglu_daily_detail");
        // Seven slots, found by the names meiridenglu_day1 to meiridenglu_day7.
        rewardInfos = new RewardInfo[7];
        for (int i = 0; i < rewardInfos.Length; i++)
        {
            var dayTsf = rewardsTsf.FindChild(string.Format("meiridenglu_day{0}", i + 1));
            rewardInfos[i] = new RewardInfo();
            rewardInfos[i].btn = dayTsf.gameObject.AddButton();
            rewardInfos[i].stateBg = dayTsf.FindChild("meiridenglu_bg").GetComponent<UISprite>();
            rewardInfos[i].stateOk = dayTsf.FindChild("meiridenglu_ok_bg").gameObject;
            rewardInfos[i].icon = dayTsf.FindChild("meiridenglu_cash_icon").GetComponent<UISprite>();
            rewardInfos[i].day = dayTsf.FindChild("meiridenglu_day").GetComponent<UILabel>();
            rewardInfos[i].num = dayTsf.FindChild("meiridenglu_number_bg/meiridenglu_number").GetComponent<UILabel>();
            // Tapping any day claims the claimable day, not the day that was tapped.
            EventDelegate.Set(rewardInfos[i].btn.onClick, () =>
            {
                GetCallback();
            });
        }
    }

    private void GetCallback()
    {
        // dayIndex is -1 when nothing is claimable, so clicks then do nothing.
        if (dayIndex >= 0 && dayIndex <= 6)
        {
            DailyBonusProvider.StatusSet(dayIndex);
            // Effects are numbered from 1, so day index 0 uses effect 1.
            effectItem.Stop(dayIndex + 1);
            // reward_id chooses the currency. Any other value records the claim and grants
            // nothing.
            if (daiyRewardInfo[dayIndex].reward_id.Equals("coin"))
            {
                TUSingleton<UICommon>.Singleton.BuyCoin(daiyRewardInfo[dayIndex].reward_num);
            }
            else if (daiyRewardInfo[dayIndex].reward_id.Equals("cash"))
            {
                TUSingleton<UICommon>.Singleton.BuyCash(daiyRewardInfo[dayIndex].reward_num);
            }
            topPage.FreshMoney();
            // Redraws from the status after StatusSet before the page closes.
            FreshReward();
            TTUIPage.ClosePage();
        }
    }

    public override void UpdateStart()
    {
        base.UpdateStart();
        topPage = TTUIPage.GetPageInstance<CommonTopPage>();
        TTUIPage.ClosePage<CommonDownPage>();
        FreshReward();
    }
    /// <summary>
    /// Static so that Check, which can run before any instance exists, gates FreshReward on every
    /// instance.
    /// </summary>
    private static bool isChecked = false;

    public static bool Check()
    {
        isChecked = true;
        // The provider is updated for nowMS before its status is read.
        DailyBonusProvider.Check(TUGlobalSingleton<GameGlobalData>.Singleton.nowMS);
        DailyBonusProvider.DailyBonusData data = DailyBonusProvider.StatusGet(TUGlobalSingleton<GameGlobalData>.Singleton.nowMS);
        if (data != null)
        {
            // Null data gives false. Otherwise the result is true only when a day is claimable and
            // the network is reachable.
            return data.haveEnableReceive && TUGlobalSingleton<galmetra.SDK.SDKConnect>.Singleton.IsNetworkOk();
        }
        return false;
    }

    private void FreshReward()
    {
        // Until Check has run, the slots keep their prefab contents.
        if (isChecked)
        {
           

            var info = DailyBonusProvider.StatusGet(TUGlobalSingleton<GameGlobalData>.Singleton.nowMS);
            dayIndex = -1;
            for (int i = 0; i < rewardInfos.Length; i++)
            {
                // With no status (the claim date is unreadable or after now) no day is claimable.
                var status = info != null ? info.slist[i] : DailyBonusProvider.DailyBonusStatus.RECEIVE_DISABEL;
                if (status == DailyBonusProvider.DailyBonusStatus.RECEIVED)
                {
                    rewardInfos[i].stateBg.spriteName = "btn7";
                    rewardInfos[i].stateOk.SetActiveRecursively(true);
                }
                else if (status == DailyBonusProvider.DailyBonusStatus.RECEIVE_ENABEL)
                {
                    rewardInfos[i].stateBg.spriteName = "btn7today";
                    rewardInfos[i].stateOk.SetActiveRecursively(false);
                    // If several days were claimable the last one would win, because the loop
                    // keeps overwriting dayIndex.
                    dayIndex = i;
                }
                else
                {
                    rewardInfos[i].stateBg.spriteName = "btn7";
                    rewardInfos[i].stateOk.SetActiveRecursively(false);
                }
                if (status == DailyBonusProvider.DailyBonusStatus.RECEIVE_ENABEL)
                {
                    effectItem.Play(i + 1);
                }
                else
                {
                    effectItem.Stop(i + 1);
                }
                // The claimable day gets the highlight sprite, a playing effect and the label
                // TODAY. Other days show DAY n, so index 2 shows DAY 3.
                if (status == DailyBonusProvider.DailyBonusStatus.RECEIVE_ENABEL)
                {
                    rewardInfos[i].day.text = "TODAY";
                }
                else
                {
                    rewardInfos[i].day.text = string.Format("DAY {0}", i + 1);
                }
                rewardInfos[i].icon.spriteName = daiyRewardInfo[i].icon;
                rewardInfos[i].num.text = daiyRewardInfo[i].reward_num.ToString();
            }
            // The get button is enabled and yellow only when a claimable day was found.
            if (dayIndex >= 0 && dayIndex <= 6)
            {
                getBtn.enabled = true;
                getBtnSp.spriteName = "yellow";
            }
            else
            {
                getBtn.enabled = false;
                getBtnSp.spriteName = "white";
            }
        }
    }


    private int dayIndex;
    private CommonTopPage commonTopPage;
}
