/*
 * Builds a fixed bottom bar of four navigation buttons (garage, upgrade, color, next) from a
 * prefab and restyles them for the current screen. Awake looks each button up under "buttons/" and
 * attaches a click handler that opens a page. FreshTip and HideUpgradeColorNextButton both restyle
 * the buttons through FreshButton and then recompute the "new" badges from checks on the target
 * pages. The static nextPageIsModePage decides whether Next opens ModePage or MissionPage. Active
 * resets it to true, so code wanting MissionPage must set it to false after the page activates.
 */
using UnityEngine;
using wh;
using wh.Utility;

// Garage, Upgrade, Color, and Next Mode
public class CommonDownPage : TTUIPage
{
    private UIButton garageBtn;
    private UISprite garageBtnSp;
    private UISprite garageTip;
    private UILabel garageText;

    private UIButton upgradeBtn;
    private UISprite upgradeBtnSp;
    private UISprite upgradeTip;
    private UILabel upgradeText;


    private UIButton colorBtn;
    private UISprite colorBtnSp;
    private UISprite colorTip;
    private UILabel colorText;

    private UIButton nextBtn;
    private UISprite nextBtnSp;
    private UILabel nextText;

    /// <summary>
    /// Static, so it is shared by every instance and can be set from anywhere. It is read only when
    /// Next is clicked, not when the handler is attached.
    /// </summary>
    public static bool nextPageIsModePage = true;

    public CommonDownPage()
        : base(UIType.Fixed, UIMode.NoNeedBack, UILife.UnGlobal, UILayer.LAYER0)
    {
        // The base class loads the page's UI from this prefab path.
        prefabName = "UI/tongyongdownpanel";
    }

    public override void Awake()
    {
        base.Awake();
        // Each Init call dereferences the result of FindChild directly, so a missing child path in
        // the prefab throws here.
        InitGarageBtn();
        InitUpgradeBtn();
        InitColorButton();
        InitNextBtn();
    }

    public override void Active()
    {
        base.Active();
        // Any false value set before this activation is overwritten, so the Next button falls back
        // to ModePage.
        nextPageIsModePage = true;
    }

    private void InitGarageBtn()
    {
        garageBtn = transformCached.FindChild("buttons/garage_arrow").gameObject.AddButton();
        garageBtnSp = garageBtn.GetComponent<UISprite>();
        garageTip = garageBtn.transform.FindChild("garage_new").GetComponent<UISprite>();
        garageText = garageBtn.transform.FindChild("garage_txt").GetComponent<UILabel>();
        // EventDelegate.Set replaces the existing handler list instead of appending, so a second
        // init would not stack click handlers.
        EventDelegate.Set(garageBtn.onClick, () =>
        {
            TTUIPage.ShowPage<GaragePage>();
        });
    }

    private void InitUpgradeBtn()
    {
        upgradeBtn = transformCached.FindChild("buttons/upgrade_arrow").gameObject.AddButton();
        upgradeBtnSp = upgradeBtn.GetComponent<UISprite>();
        upgradeTip = upgradeBtn.transform.FindChild("upgrade_new").GetComponent<UISprite>();
        upgradeText = upgradeBtn.transform.FindChild("upgrade_txt").GetComponent<UILabel>();
        EventDelegate.Set(upgradeBtn.onClick, () =>
        {
            TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button", false, 1f, 1f);
            TUSingleton<UICommon>.Singleton.ShowUpgradePage(true);
        });
    }


    private void InitColorButton()
    {
        colorBtn = transformCached.FindChild("buttons/color_arrow").gameObject.AddButton();
        colorBtnSp = colorBtn.GetComponent<UISprite>();
        colorTip = colorBtn.transform.FindChild("color_new").GetComponent<UISprite>();
        colorText = colorBtn.transform.FindChild("color_txt").GetComponent<UILabel>();
        EventDelegate.Set(colorBtn.onClick, () =>
        {
            TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button", false, 1f, 1f);
            TTUIPage.ShowPage<ColorPage>();
        });
    }

    private void InitNextBtn()
    {
        nextBtn = transformCached.FindChild("buttons/next_arrow").gameObject.AddButton();
        nextBtnSp = nextBtn.GetComponent<UISprite>();
        nextText = nextBtn.transform.FindChild("next_txt").GetComponent<UILabel>();
        EventDelegate.Set(nextBtn.onClick, () =>
        {
            TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button", false, 1f, 1f);
            // The flag is read at click time, so changes made after Awake still take effect.
            if (nextPageIsModePage)
                TTUIPage.ShowPage<ModePage>();
            else
                TTUIPage.ShowPage<MissionPage>();
        });
    }


    /// <summary>
    /// index names the page being shown: 0 garage, 1 upgrade, 2 color. That page's own button is
    /// disabled and the other two are enabled. Any other index changes nothing, and the Next button
    /// is never touched here.
    /// </summary>
    public void FreshTip(int index)
    {
        if (index == 0)
        {
            FreshButton(false, garageBtn, garageBtnSp, garageTip, garageText);
            FreshButton(true, upgradeBtn, upgradeBtnSp, upgradeTip, upgradeText);
            FreshButton(true, colorBtn, colorBtnSp, colorTip, colorText);

            // This must run after FreshButton, which always turns the badge on for enabled
            // buttons. For example, with index 0, upgradeTip ends up showing only if
            // UpgradePage.CanUpgrade() returns true.
            upgradeTip.enabled = UpgradePage.CanUpgrade();
            colorTip.enabled = ColorPage.CanPurcharse();
        }
        else if (index == 1)
        {
            FreshButton(true, garageBtn, garageBtnSp, garageTip, garageText);
            FreshButton(false, upgradeBtn, upgradeBtnSp, upgradeTip, upgradeText);
            FreshButton(true, colorBtn, colorBtnSp, colorTip, colorText);

            garageTip.enabled = GaragePage.CanPurcharse();
            colorTip.enabled = ColorPage.CanPurcharse();
        }
        else if (index == 2)
        {
            FreshButton(true, garageBtn, garageBtnSp, garageTip, garageText);
            FreshButton(true, upgradeBtn, upgradeBtnSp, upgradeTip, upgradeText);
            FreshButton(false, colorBtn, colorBtnSp, colorTip, colorText);

            garageTip.enabled = GaragePage.CanPurcharse();
            upgradeTip.enabled = UpgradePage.CanUpgrade();
        }
    }

    /// <summary>
    /// isEnabled true means the button is clickable, shown on the "white" sprite with grey text
    /// and its badge on; false greys it out on "downdigrey", white text, badge off. Callers
    /// override the badge afterwards.
    /// </summary>
    private void FreshButton(bool isEnabled, UIButton btn, UISprite sp, UISprite tip, UILabel txt)
    {
        if (isEnabled)
        {
            btn.enabled = true;
            sp.spriteName = "white";
            tip.enabled = true;
            // Enabled buttons get grey text on the white sprite, and disabled ones get white text
            // on the dark sprite.
            txt.color = Color.gray;
        }
        else
        {
            btn.enabled = false;
            sp.spriteName = "downdigrey"; // 深灰色
            tip.enabled = false;
            txt.color = Color.white;
        }
    }

    public void HideUpgradeColorNextButton()
    {
        //激活Upgrade Color Next三个按钮
        bool isOwned = TUSingleton<MotorParse>.Singleton.curMotor.got;
        // For an owned motor, garage is greyed, upgrade and color are enabled with computed
        // badges, and Next turns yellow. For an unowned motor, all three are greyed, Next is grey,
        // and every badge is off.
        if (isOwned)
        {
            FreshButton(false, garageBtn, garageBtnSp, garageTip, garageText);
            FreshButton(true, upgradeBtn, upgradeBtnSp, upgradeTip, upgradeText);
            FreshButton(true, colorBtn, colorBtnSp, colorTip, colorText);
            nextBtnSp.spriteName = "yellow";
            upgradeTip.enabled = UpgradePage.CanUpgrade();
            colorTip.enabled = ColorPage.CanPurcharse();
        }
        else
        {
            FreshButton(false, garageBtn, garageBtnSp, garageTip, garageText);
            FreshButton(false, upgradeBtn, upgradeBtnSp, upgradeTip, upgradeText);
            FreshButton(false, colorBtn, colorBtnSp, colorTip, colorText);
            nextBtnSp.spriteName = "downdigrey";
            upgradeTip.enabled = false;
            colorTip.enabled = false;
        }
        // The Next button is clickable only when the current motor is owned, matching its sprite
        // set above.
        nextBtn.enabled = isOwned;
    }
}
