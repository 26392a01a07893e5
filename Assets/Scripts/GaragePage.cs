/*
 * Garage screen that shows the selected bike's name, rank and upgrade stats and lets the player
 * buy it. The arrow buttons change the selection through UICommon. Update polls userMotoIndex each
 * frame and refreshes the panels from MotorParse's curMotor when it differs from the index last
 * drawn. The buy button spends cash or coins when the player has enough and otherwise opens the
 * shop, setting gotoShop. On Hide, an unowned bike left selected is swapped for the best one
 * unless the player went to the shop.
 */
using System;
using wh;
using UnityEngine;
using wh.Utility;
using jalriNor.Cs;

public class GaragePage : TTUIPage
{
    /// <summary>
    /// Widgets for one upgrade stat: its value text and the filled bar that shows its progress.
    /// </summary>
    class UpgradeInfo
    {
        public UILabel value;
        public UISprite progress;
    }

    #region 组件和字段
    UIButton rightBtn;
    UIButton leftBtn;
    UIButton buyBtn;

    UISprite buyIconSp;
    UILabel buyText;

    Transform garageTsf;
    UILabel bikeNameText;
    UILabel rankText;

    UpgradeInfo power;
    UpgradeInfo handing;
    UpgradeInfo braking;

    CommonTopPage commonTopPage;
    CommonDownPage commonDownPage;

    /// <summary>
    /// Bike index last drawn; -1 forces the next Update to redraw.
    /// </summary>
    int curMotoIndex = -1;

    /// <summary>
    /// Set when the buy button opens the shop for lack of money, so that Hide keeps the unowned
    /// bike selected.
    /// </summary>
    bool gotoShop = false;
    #endregion

    #region TTUIPage继承方法
    public GaragePage() : base(UIType.Normal, UIMode.HideOther, UILife.UnGlobal, UILayer.LAYER1)
    {
        // 资源路径赋值
        prefabName = "UI/garagepanel";
    }
    public override void Awake()
    {
        base.Awake();

        // 组件获取
        InitArrrow();
        InitBikeInfo();
        InitBuyInfo();
    }
    public override void Active()
    {
        base.Active();

        TUSingleton<GarageControllor>.Singleton.ChangeMotoCenter(false, true);

        // Both are reset on every activation, so the first Update after showing refreshes the
        // panels and Hide starts with no shop visit recorded.
        curMotoIndex = -1;
        gotoShop = false;

        commonTopPage = TTUIPage.GetPageInstance<CommonTopPage>();

        if (commonTopPage != null)
        {
            commonTopPage.HideSetBackMoreGameBtn(true);
            commonTopPage.FreshPageName("GARAGE");
            commonTopPage.FreshMoney();
        }
        commonDownPage = TUSingleton<UICommon>.Singleton.ShowCommonDownPage();
    }

    public override void Hide()
    {
        base.Hide();

        // Leaving with an unowned bike selected switches back to the best bike and reloads its
        // model, unless the player left for the shop to get currency.
        if (!TUSingleton<MotorParse>.Singleton.motorInfo[curMotoIndex].got && !gotoShop)
        {
            TUSingleton<UICommon>.Singleton.SetCurrentMotoToBest();
            TUSingleton<GarageControllor>.Singleton.LoadMotor();
        }
    }

    public override void Update()
    {
        base.Update();

        // Only a change of the selected bike triggers a refresh. curMotoIndex is updated after
        // refreshing, so the comparison stays equal until the next change.
        if(curMotoIndex != TUGlobalSingleton<GameGlobalData>.Singleton.userMotoIndex)
        {
            commonDownPage.FreshTip(0);

            FreshMotoInfo();
            curMotoIndex = TUGlobalSingleton<GameGlobalData>.Singleton.userMotoIndex;
        }
    }
    #endregion

    #region TTUIPage公有方法
    private void FreshBuyButton()
    {
        // The down page's upgrade, colour and next button is hidden either way. The buy button
        // shows only while the current bike is not owned.
        commonDownPage.HideUpgradeColorNextButton();

        bool res = TUSingleton<MotorParse>.Singleton.curMotor.got;

        buyBtn.gameObject.SetActiveRecursively(!res);
    }

    private void InitArrrow()
    {
        rightBtn = transformCached.FindChild("garage_features/garage_arrow_right").gameObject.AddButton();
        leftBtn = transformCached.FindChild("garage_features/garage_arrow_left").gameObject.AddButton();

        // Both arrows step the selection through UICommon, and Update then picks up the new index
        // and redraws.
        EventDelegate.Set(rightBtn.onClick,
            () =>
            {
                TUSingleton<UICommon>.Singleton.MotoArrowChange(true, true);
                
            });
        EventDelegate.Set(leftBtn.onClick, 
            () => 
            {
                TUSingleton<UICommon>.Singleton.MotoArrowChange(true, false);
            });
    }

    private void InitBikeInfo()
    {
        garageTsf = transformCached.FindChild("garage_features/garage_info");

        //bike name
        bikeNameText = garageTsf.FindChild("garage_upgrade/bikename/bikename_txt").GetComponent<UILabel>();
        //bike rank
        rankText = garageTsf.FindChild("garage_upgrade/rank/rank_txt").GetComponent<UILabel>();

        //bike power
        power = new UpgradeInfo();
        InitBikeUpgradeData(power, "garage_power");
       
        //bike handling
        handing = new UpgradeInfo();
        InitBikeUpgradeData(handing, "garage_handing");

        //bike brake
        braking = new UpgradeInfo();
        InitBikeUpgradeData(braking, "garage_braking");
    }
    /// <summary>
    /// Child names follow the stat's path. For example, "garage_power" finds
    /// garage_upgrade/garage_power/garage_power_value for the text and garage_power_green for the
    /// bar.
    /// </summary>
    private void InitBikeUpgradeData(UpgradeInfo info, string path)
    {
        Transform tsf = garageTsf.FindChild(string.Format("garage_upgrade/{0}", path));
        info.value = tsf.FindChild(string.Format("{0}_value", path)).GetComponent<UILabel>();
        info.progress = tsf.FindChild(string.Format("{0}_green", path)).GetComponent<UISprite>();
    }
    /// <summary>
    /// Rank is drawn as current over max PR, e.g. 120/300, and each stat is drawn through
    /// FreshUpgradeData.
    /// </summary>
    private void FreshBikeInfo()
    {
        //fresh name
        bikeNameText.text = TUSingleton<MotorParse>.Singleton.curMotor.name;

        //fresh rank
        rankText.text = string.Format("{0}/{1}", TUSingleton<MotorParse>.Singleton.curMotor.pr.CurrentPR, TUSingleton<MotorParse>.Singleton.curMotor.pr.MaxPR);

        //fresh power
        FreshUpgradeData(power, TUSingleton<MotorParse>.Singleton.curMotor.power);

        //fresh handling
        FreshUpgradeData(handing, TUSingleton<MotorParse>.Singleton.curMotor.handing);

        //fresh brake
        FreshUpgradeData(braking, TUSingleton<MotorParse>.Singleton.curMotor.braking);
    }

    void FreshUpgradeData(UpgradeInfo info, MotorParse.MotorInfo.UpdateItem updateItem)
    {
        // fillAmount of a filled sprite is a fraction from 0 to 1, so Progress sets how much of
        // the green bar shows.
        info.value.text = updateItem.CurrentMaxString;
        info.progress.fillAmount = updateItem.Progress;
    }

    private void InitBuyInfo()
    {
        buyBtn = transformCached.FindChild("garage_features/garage_purchase").gameObject.AddButton();
        buyIconSp = buyBtn.transform.FindChild("garage_cash_button2").GetComponent<UISprite>();
        buyText = buyBtn.transform.FindChild("garage_cash_number").GetComponent<UILabel>();

        EventDelegate.Set(buyBtn.onClick,
            () =>
            {
                // Owned bikes ignore the press. priceC[0] is the cash price and priceC[1] the coin
                // price, both rounded up, so 1499.2 costs 1500. A bike with neither price above
                // zero does nothing.
                if (!TUSingleton<MotorParse>.Singleton.curMotor.got)
                {
                    //检查余额 扣除ta的欠  买买买~

                    int cash = Mathf.CeilToInt(TUSingleton<MotorParse>.Singleton.curMotor.priceC[0]);
                    int coin = Mathf.CeilToInt(TUSingleton<MotorParse>.Singleton.curMotor.priceC[1]);
                    if (cash > 0)
                    {
                        if (TUGlobalSingleton<GameGlobalData>.Singleton.userCash >= cash)
                        {
                            // After spending, the bike is saved as owned before FreshMotoInfo
                            // runs, so the buy button hides. The garage's player info and the top
                            // money are then refreshed and the purchase is logged.
                            TUSingleton<UICommon>.Singleton.SpendCash(TUSingleton<MotorParse>.Singleton.curMotor.name, cash);
                            TUSingleton<MotorParse>.Singleton.SaveCurrentMotoGotData();

                            FreshMotoInfo();
                            TUSingleton<GarageControllor>.Singleton.PersonalInfoFresh();

                            commonTopPage.FreshMoney();

                            LogBikeBought(TUGlobalSingleton<GameGlobalData>.Singleton.userMotoIndex);
                        }
                        else
                        {
                            //弹框到店内
                            gotoShop = true;
                            TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button", false, 1, 1);
                            // A cash shortfall opens the shop with true; the coin branch below
                            // passes false.
                            TUSingleton<UICommon>.Singleton.ShowShopPage(true);
                        }
                    }
                    // Cash takes priority: a bike priced in both currencies is paid for in cash only.
                    else if (coin > 0)
                    {
                        if (TUGlobalSingleton<GameGlobalData>.Singleton.userCoin >= coin)
                        {
                            TUSingleton<UICommon>.Singleton.SpendCoin(TUSingleton<MotorParse>.Singleton.curMotor.name, coin);
                            TUSingleton<MotorParse>.Singleton.SaveCurrentMotoGotData();

                            FreshMotoInfo();
                            TUSingleton<GarageControllor>.Singleton.PersonalInfoFresh();

                            commonTopPage.FreshMoney();

                            LogBikeBought(TUGlobalSingleton<GameGlobalData>.Singleton.userMotoIndex);
                        }
                        else
                        {
                            //弹框到店内
                            gotoShop = true;
                            TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button", false, 1, 1);
                            TUSingleton<UICommon>.Singleton.ShowShopPage(false);
                        }
                    }
                }
            });
    }

    /// <summary>
    /// Logs bike indices 1 to 7 as Get_Bike2 to Get_Bike8, one above the index. Index 0 and
    /// anything above 7 log nothing.
    /// </summary>
    void LogBikeBought(int index)
    {
        if (index == 1)
        {
            Singleton<FlurryLogger>.Instance.Get_Bike2(0);
        }
        else if (index == 2)
        {
            Singleton<FlurryLogger>.Instance.Get_Bike3(0);
        }
        else if (index == 3)
        {
            Singleton<FlurryLogger>.Instance.Get_Bike4(0);
        }
        else if (index == 4)
        {
            Singleton<FlurryLogger>.Instance.Get_Bike5(0);
        }
        else if (index == 5)
        {
            Singleton<FlurryLogger>.Instance.Get_Bike6(0);
        }
        else if (index == 6)
        {
            Singleton<FlurryLogger>.Instance.Get_Bike7(0);
        }
        else if (index == 7)
        {
            Singleton<FlurryLogger>.Instance.Get_Bike8(0);
        }
    }

    /// <summary>
    /// Shows the cash price with the cash icon if there is one, otherwise the coin price with the
    /// gold icon, rounded up. If neither price is set, the icon and text keep whatever the previous
    /// bike set.
    /// </summary>
    void FreshBuyInfo()
    {
        if (TUSingleton<MotorParse>.Singleton.curMotor.priceC[0] > 0)
        {
            buyIconSp.spriteName = "icon_cash";
            buyText.text =Mathf.CeilToInt(TUSingleton<MotorParse>.Singleton.curMotor.priceC[0]).ToString();
        }
        else if (TUSingleton<MotorParse>.Singleton.curMotor.priceC[1] > 0)
        {
            buyIconSp.spriteName = "icon_gold";
            buyText.text = Mathf.CeilToInt(TUSingleton<MotorParse>.Singleton.curMotor.priceC[1]).ToString();
        }
    }

    /// <summary>
    /// Refreshes everything that depends on curMotor: buy button visibility, bike stats and price.
    /// </summary>
    void FreshMotoInfo()
    {
        FreshBuyButton();

        FreshBikeInfo();
        FreshBuyInfo();
    }
    #endregion

    #region TTUIPage覆盖方法
    #endregion

    #region TTUIPage私有方法
    #endregion

    #region 事件处理
    /// <summary>
    /// Mirrors the buy button's check without spending anything: coins count only when there is
    /// no cash price.
    /// </summary>
    public static bool CanPurcharse()
    {
        // Returns false for an owned bike or one with no positive price. A 500-coin bike with no
        // cash price counts as affordable with 500 coins or more.
        int cash = Mathf.CeilToInt(TUSingleton<MotorParse>.Singleton.curMotor.priceC[0]);
        int coin = Mathf.CeilToInt(TUSingleton<MotorParse>.Singleton.curMotor.priceC[1]);
        if (cash > 0)
        {
            if (!TUSingleton<MotorParse>.Singleton.curMotor.got && TUGlobalSingleton<GameGlobalData>.Singleton.userCash >= cash)
            {
                return true;
            }
        }
        else if (coin > 0)
        {
            if (!TUSingleton<MotorParse>.Singleton.curMotor.got && TUGlobalSingleton<GameGlobalData>.Singleton.userCoin >= coin)
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    #region 调试代码
    #endregion
}
