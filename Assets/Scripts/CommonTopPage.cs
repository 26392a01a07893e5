/*
 * Shared top bar shown above other pages: it shows the player's cash, coin, level and experience,
 * a page title, and back, settings, shop and more-games buttons. Awake looks up the children under
 * "tongyong_top" once and wires the click handlers, and Active re-reads the global data and
 * user-info singletons each time the bar is shown. Other pages set it up after it is shown by
 * calling HideSetBackMoreGameBtn and FreshPageName. They call FreshMoney after they change the
 * balances.
 */
using wh;
using jalriNor.Legion.Routers.Common;
using UnityEngine;
using wh.Utility;

public class CommonTopPage : TTUIPage
{
    private UIButton goldShopBtn;
    private UIButton cashShopBtn;
    private UILabel cashText;
    private UILabel goldText;
    private UIButton moreGameBtn;
    private GameObject mgPoint;
    private UIButton setBtn;
    private Transform backTsf;
    private UIButton backBtn;
    private UILabel pageNameText;
    private Transform userInfo;
    private UILabel levelText;
    private TweenProgress expProgress;
    private TweenCount expCount;

    public CommonTopPage()
        : base(UIType.Fixed, UIMode.NoNeedBack, UILife.UnGlobal, UILayer.LAYER0)
    {
        this.prefabName = "UI/tongyongtoppanel";
    }

    public override void Awake()
    {
        base.Awake();

        // Every field must be found here before Active runs, because the Fresh and Hide methods
        // use them without null checks.
        InitMoney();
        InitUserInfo();
        InitBackAndSet();
        InitPageName();
        InitMoreGame();
    }

    public override void Active()
    {
        base.Active();
        // This runs on every activation, not only in Awake, so balances and experience that
        // changed while the bar was hidden are shown.
        FreshUserInfo();
        FreshMoney();

        // The dot is first set from moreGameEnter, and then HideMoregame hides both the button and
        // the dot, so after Active the more-games entry is not visible.
        FreshMoreGamemPoint();
        HideMoregame();
    }

    private void HideMoregame()
    {
        this.moreGameBtn.gameObject.SetActiveRecursively(false);
        mgPoint.gameObject.SetActiveRecursively(false);
    }

    #region 回退与设置按钮

    private void InitBackAndSet()
    {

        // backTsf is kept as well as the button because HideSetBackMoreGameBtn toggles its whole
        // GameObject.
        backTsf = transformCached.FindChild("tongyong_top/back");
        backBtn = backTsf.gameObject.AddButton();
        EventDelegate.Set(backBtn.onClick, () =>
        {
            TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button");
            TTUIPage.ClosePage();
        });

        this.setBtn = this.transformCached.FindChild("tongyong_top/set").gameObject.AddButton();
        EventDelegate.Set(this.setBtn.onClick, () =>
        {
            TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button");
            TTUIPage.ShowPage<SettingPage>();
        });
    }

    /// <summary>
    /// When showBack is true, back is shown and settings hidden; false does the reverse. The
    /// more-games button ends hidden either way because HideMoregame runs last.
    /// </summary>
    public void HideSetBackMoreGameBtn(bool showBack)
    {
        backTsf.gameObject.SetActiveRecursively(showBack);
        setBtn.gameObject.SetActiveRecursively(!showBack);

        moreGameBtn.gameObject.SetActiveRecursively(!showBack);
        HideMoregame();
    }

    /// <summary>
    /// This overload hides back, settings and more-games together and leaves only money, level and
    /// title visible.
    /// </summary>
    public void HideSetBackMoreGameBtn()
    {
        backTsf.gameObject.SetActiveRecursively(false);
        setBtn.gameObject.SetActiveRecursively(false);

        moreGameBtn.gameObject.SetActiveRecursively(false);
        HideMoregame();
    }
    #endregion

    #region 钻石与金钱

    /// <summary>
    /// Cash opens the shop with true and gold with false. Both first run CheckIsPause so that an
    /// open pause or continue prompt keeps the game paused.
    /// </summary>
    private void InitMoney()
    {
        goldShopBtn = transformCached.FindChild("tongyong_top/gold").gameObject.AddButton();
        cashShopBtn = transformCached.FindChild("tongyong_top/cash").gameObject.AddButton();

        cashText = cashShopBtn.transform.FindChild("cash_txt").GetComponent<UILabel>();
        goldText = goldShopBtn.transform.FindChild("gold_txt").GetComponent<UILabel>();

        EventDelegate.Set(cashShopBtn.onClick, () =>
        {
            TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button");
            CheckIsPause();
            TUSingleton<UICommon>.Singleton.ShowShopPage(true);
        });
        EventDelegate.Set(goldShopBtn.onClick, () =>
        {
            TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button");
            CheckIsPause();
			TUSingleton<UICommon>.Singleton.ShowShopPage(false);
        });
    }

    /// <summary>
    /// Sets isPause on PausePage or ContinuePage when that page is active. When the shop then hides
    /// it, ContinuePage.Hide sees the flag and neither unpauses the game nor starts settlement. A
    /// page that was never created or is inactive is left alone.
    /// </summary>
    private void CheckIsPause()
    {
        PausePage pausePage = TTUIPage.GetPageInstance<PausePage>();
        if (pausePage != null && pausePage.isActive())
        {
            pausePage.isPause = true;
        }

        ContinuePage continuePage = TTUIPage.GetPageInstance<ContinuePage>();
        if (continuePage != null && continuePage.isActive())
        {
            continuePage.isPause = true;
        }
    }

    #endregion

    /// <summary>
    /// Reads the balances straight from GameGlobalData. Active calls it, and so do pages such as
    /// DailyRewardPage and DialogPage after they grant currency.
    /// </summary>
    public void FreshMoney()
    {
        cashText.text = TUGlobalSingleton<GameGlobalData>.Singleton.userCash.ToString();
        goldText.text = TUGlobalSingleton<GameGlobalData>.Singleton.userCoin.ToString();
    }

    #region 用户信息
    private void InitUserInfo()
    {
        userInfo = transformCached.FindChild("tongyong_top/lv/tongyong_id_info");
        levelText = userInfo.transform.FindChild("level").GetComponent<UILabel>();
        expProgress = userInfo.transform.FindChild("exp/exp1").GetComponent<TweenProgress>();
        expCount = userInfo.transform.FindChild("exp/exp2").GetComponent<TweenCount>();
    }

    private void FreshUserInfo()
    {
        // from and to get the same values, so the tweens land on the current experience and
        // progress fraction without animating from an older value.
        float scale = TUSingleton<UserInfoParse>.Singleton.Scale;
        float currentLevelExp = TUSingleton<UserInfoParse>.Singleton.currentLevelExp;
        // CeilToInt rounds fractional experience up, so 12.2 shows as 13.
        this.expCount.from = Mathf.CeilToInt(currentLevelExp);
        expCount.to = Mathf.CeilToInt(currentLevelExp);
        // Only the level maximum is formatted in; a maximum of 500 gives "#/500".
        expCount.content = string.Format("#/{0}", TUSingleton<UserInfoParse>.Singleton.currentLevelExpMax);
        expProgress.from = scale;
        expProgress.to = scale;
        levelText.text = string.Format("Lv.{0}", TUSingleton<UserInfoParse>.Singleton.userLevel);

        effectItem.Play(1);
    }

    #endregion

    #region MoreGame

    private void InitMoreGame()
    {
        // The dot is a child of the button, so hiding the button also hides it.
        moreGameBtn = transformCached.FindChild("tongyong_top/moregame/moregame_btn").gameObject.AddButton();
        mgPoint = moreGameBtn.transform.FindChild("point_icon").gameObject;

        EventDelegate.Set(moreGameBtn.onClick, () =>
        {
            // moreGameEnter lives in global data, so once the button is pressed,
            // FreshMoreGamemPoint keeps the dot off on later activations.
            TUGlobalSingleton<GameGlobalData>.Singleton.moreGameEnter = true;
            mgPoint.SetActiveRecursively(false);
            TUGlobalSingleton<galmetra.SDK.SDKConnect>.Singleton.MoreGames();
            TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button");
        });
    }

    private void FreshMoreGamemPoint()
    {
        mgPoint.SetActiveRecursively(!TUGlobalSingleton<GameGlobalData>.Singleton.moreGameEnter);
    }



    #endregion
    #region 页面名称

    private void InitPageName()
    {
        pageNameText = transformCached.FindChild("tongyong_top/modename/modename_txt").GetComponent<UILabel>();
    }

    public void FreshPageName(string _pageName)
    {
        // A null or empty name hides the title label. A non-empty name shows the label again,
        // because an earlier call may have hidden it.
        if (string.IsNullOrEmpty(_pageName))
        {
            pageNameText.gameObject.SetActiveRecursively(false);
        }
        else
        {
            pageNameText.gameObject.SetActiveRecursively(true);
            this.pageNameText.text = _pageName;
        }
    }
    #endregion
}
