/*
 * Runs the garage page that upgrades the current bike's power, handling and braking. Awake binds
 * one widget row per stat, each found by a prefab path and tagged with index 0, 1 or 2. Active
 * sets up the top and bottom bars and fills the rows from MotorParse.curMotor. Clicking a row's
 * button charges the shared upgrade price if the cash balance covers it, saves that stat,
 * refreshes the rows and plays the effects; otherwise it opens the shop on the cash tab.
 * CanUpgrade lets other code check without the page.
 */
using UnityEngine;

public class UpgradePage : TTUIPage
{
    /// <summary>
    /// Widgets of one stat row: the value text, a fill sprite used as a progress bar, the price
    /// label, the level label and the buy button.
    /// </summary>
    class UpgradeInfo
    {
        public UILabel   value;
        public UISprite  progress;
        public UILabel   spend;
        public UILabel   level;
        public UIButton  btn;
    };

    Transform            upgradeTsf;

    UILabel              bikeNameText;
    UILabel              rankText;
    UILabel              rankAddText;

    UpgradeInfo          power = new UpgradeInfo();
    UpgradeInfo          handing = new UpgradeInfo();
    UpgradeInfo          braking = new UpgradeInfo();

    CommonTopPage        commonTopPage;
    CommonDownPage       commonDownPage;

    public UpgradePage()
        : base(UIType.Normal, UIMode.HideOther, UILife.UnGlobal, UILayer.LAYER1)
    {

        prefabName = "UI/upgradepanel";
    }

    public override void Awake()
    {
        base.Awake();
        InitBikeInfo();
    }

    public override void Active()
    {
        base.Active();
        TUSingleton<GarageControllor>.Singleton.ChangeMotoCenter(false, false);

        commonTopPage = TTUIPage.GetPageInstance<CommonTopPage>();
        commonTopPage.HideSetBackMoreGameBtn(true);
        commonTopPage.FreshPageName("UPGRADE");
        commonTopPage.FreshMoney();

        // Reuses the bottom page if it is already active.
        commonDownPage = TUSingleton<UICommon>.Singleton.ShowCommonDownPage();
        commonDownPage.FreshTip(1);

        FreshBikeInfo();

        // The first visit marks the upgrade tutorial as seen.
        if (!TUGlobalSingleton<GameGlobalData>.Singleton.tutorialUpgrade)
        {
            TUGlobalSingleton<GameGlobalData>.Singleton.tutorialUpgrade = true;
        }
    }

    void InitBikeInfo()
    {
        upgradeTsf = transformCached.FindChild("upgrade_features/upgrade_info");

        bikeNameText = upgradeTsf.FindChild("upgrade_upgrade/bikename/bikename_txt").GetComponent<UILabel>();
        rankText = upgradeTsf.FindChild("upgrade_upgrade/rank/rank_txt").GetComponent<UILabel>();
        rankAddText = upgradeTsf.FindChild("upgrade_upgrade/rank/rank_add/rank_add_txt").GetComponent<UILabel>();

        power = new UpgradeInfo();
        InitBikeUpgradeData(power, "upgrade_power", 0);
        handing = new UpgradeInfo();
        InitBikeUpgradeData(handing, "upgrade_handing", 1);
        braking = new UpgradeInfo();
        InitBikeUpgradeData(braking, "upgrade_braking", 2);
    }

    /// <summary>
    /// For "upgrade_power", the value label is at
    /// "upgrade_upgrade/upgrade_power/upgrade_power_value" and the button at
    /// "upgrade_features/upgrade_buttons/upgrade_power", with "upgrade_power_lv_txt" under it. The
    /// index parameter is captured per call, so each button keeps its own value.
    /// </summary>
    void InitBikeUpgradeData(UpgradeInfo info, string path, int index)
    {
        Transform upgrade = upgradeTsf.FindChild(string.Format("upgrade_upgrade/{0}", path));
        info.value = upgrade.FindChild(string.Format("{0}_value", path)).GetComponent<UILabel>();
        info.progress = upgrade.FindChild(string.Format("{0}_green", path)).GetComponent<UISprite>();

        Transform button = transformCached.FindChild(string.Format("upgrade_features/upgrade_buttons/{0}", path));
        info.btn = button.gameObject.AddButton();
        EventDelegate.Set(info.btn.onClick, () =>
        {
            PurchaseCallback(index);
        });
        info.level = button.FindChild(string.Format("{0}_lv_txt", path)).GetComponent<UILabel>();
        info.spend = button.FindChild("upgrade_cash_txt").GetComponent<UILabel>();
    }

    void FreshBikeInfo()
    {
        bikeNameText.text = TUSingleton<MotorParse>.Singleton.curMotor.name;
        // Produces text such as "RANK:120/300" from the current and maximum rank.
        rankText.text = string.Format("RANK:{0}/{1}", TUSingleton<MotorParse>.Singleton.curMotor.pr.CurrentPR, TUSingleton<MotorParse>.Singleton.curMotor.pr.MaxPR);

        FreshUpgradeData(power, TUSingleton<MotorParse>.Singleton.curMotor.power);
        FreshUpgradeData(handing, TUSingleton<MotorParse>.Singleton.curMotor.handing);
        FreshUpgradeData(braking, TUSingleton<MotorParse>.Singleton.curMotor.braking);
    }

    void FreshUpgradeData(UpgradeInfo info, MotorParse.MotorInfo.UpdateItem updateItem)
    {
        info.value.text = updateItem.CurrentMaxString;
        info.progress.fillAmount = updateItem.Progress;
        // NGUI color markup tints only the number yellow, so level 3 gives "LV.[FFFF00]3[-]".
        info.level.text = string.Format("LV.[FFFF00]{0}[-]", updateItem.Level);
        // At the maximum, the button is disabled and shows "MAX"; otherwise it shows the bike's
        // single upgrade price, which all three stats share.
        if (updateItem.IsMax)
        {
            info.btn.enabled = false;
            info.spend.text = "MAX";
        }
        else
        {
            info.btn.enabled = true;
            info.spend.text = TUSingleton<MotorParse>.Singleton.curMotor.upgradeprice.ToString();
        }
    }

    void PurchaseCallback(int index)
    {
        TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button", false, 1, 1);

        // Returns early, after the click sound, when the garage has no motor loaded.
        if (TUSingleton<GarageControllor>.Singleton.curMotor == null)
        {
            return;
        }
        int price = TUSingleton<MotorParse>.Singleton.curMotor.upgradeprice;
        // With 500 cash and a price of 300, the purchase goes through and leaves 200; with 200
        // cash, the shop opens instead.
        if (TUGlobalSingleton<GameGlobalData>.Singleton.userCash >= price)
        {
            TUSingleton<UICommon>.Singleton.SpendCash("Upgrade", price);
            commonTopPage.FreshMoney();
            if (index == 0)
            {
                // The step is read before the save call, and that value is shown as the rank gain.
                rankAddText.text = string.Format("+{0}", TUSingleton<MotorParse>.Singleton.curMotor.power.Step);
                TUSingleton<MotorParse>.Singleton.SaveCurrentMotoPowerData();
            }
            else if (index == 1)
            {
                rankAddText.text = string.Format("+{0}", TUSingleton<MotorParse>.Singleton.curMotor.handing.Step);
                TUSingleton<MotorParse>.Singleton.SaveCurrentMotoHandingData();
            }
            else if (index == 2)
            {
                rankAddText.text = string.Format("+{0}", TUSingleton<MotorParse>.Singleton.curMotor.braking.Step);
                TUSingleton<MotorParse>.Singleton.SaveCurrentMotoBrakingData();
            }
            jalriNor.Cs.Singleton<GameContext>.Instance.upgrade_times++;

            // The refresh comes after the save so the rows show the new level and the MAX state.
            FreshBikeInfo();
            effectItem.IsStepFinishedReset(1, true);
            effectItem.Play(1, true);
            TUSingleton<GarageControllor>.Singleton.ShowUpgradeEffect();
        }
        else
        {
            TUSingleton<UICommon>.Singleton.ShowShopPage(true);
        }
    }

    /// <summary>
    /// Returns true only when the cash balance covers the price, the bike is owned and at least one
    /// of the three stats is below its maximum.
    /// </summary>
    public static bool CanUpgrade()
    {
        bool isNotMax = !TUSingleton<MotorParse>.Singleton.curMotor.power.IsMax
                        || !TUSingleton<MotorParse>.Singleton.curMotor.handing.IsMax
                        || !TUSingleton<MotorParse>.Singleton.curMotor.braking.IsMax;
        if(TUGlobalSingleton<GameGlobalData>.Singleton.userCash >= TUSingleton<MotorParse>.Singleton.curMotor.upgradeprice
           && TUSingleton<MotorParse>.Singleton.curMotor.got && isNotMax)
        {
            return true;
        }

        return false;
    }
}
