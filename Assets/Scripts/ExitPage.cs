/*
 * Exit confirmation: yes quits through the SDK, no closes the page, and more-games opens the SDK's
 * list, although Active hides that button. When the network is up and the SDK ad is ready,
 * activation shows the exit ad; otherwise it plays effect 1. Hide always asks the SDK to hide the
 * exit ad.
 */
using wh;
using galmetra.SDK;
using wh.Utility;

public class ExitPage : TTUIPage
{
    private UIButton yesBtn;
    private UIButton noBtn;
    private UIButton moreGameBtn;

    public ExitPage()
        : base(UIType.PopUp, UIMode.NoNeedBack, UILife.UnGlobal, UILayer.LAYER1)
    {
        this.prefabName = "UI/exitpanel";
    }

    public override void Awake()
    {
        base.Awake();
        yesBtn = transformCached.FindChild("button/yes").gameObject.AddButton();
        noBtn = transformCached.FindChild("button/no").gameObject.AddButton();
        moreGameBtn = transformCached.FindChild("button/moregame").gameObject.AddButton();

        EventDelegate.Set(yesBtn.onClick, () =>
        {
            TUGlobalSingleton<SDKConnect>.Singleton.Quit();
        });

        EventDelegate.Set(noBtn.onClick, () =>
        {
            TTUIPage.ClosePage(this);
        });

        EventDelegate.Set(moreGameBtn.onClick,()=>
        {
            TUGlobalSingleton<SDKConnect>.Singleton.MoreGames();
        });
    }

    public override void Active()
    {
        base.Active();
        if (!TUGlobalSingleton<SDKConnect>.Singleton.IsNetworkOk() || ! TUGlobalSingleton<SDKConnect>.Singleton.IsFullScreenSmallIsReady())
        {
            effectItem.Play(1);
        }
        else
        {
            TUGlobalSingleton<SDKConnect>.Singleton.ShowExitAds();
        }
        HideMoregame();
    }

    private void HideMoregame()
    {
        this.moreGameBtn.gameObject.SetActiveRecursively(false);
    }

    public override void Hide()
    {
        base.Hide();

        TUGlobalSingleton<SDKConnect>.Singleton.HideExitAds();
    }
}
