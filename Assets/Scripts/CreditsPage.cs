/*
 * Credits page that sets up the shared top bar on activation and shows an SDK feature view while
 * it is visible, hiding the view again in Hide.
 */
using galmetra.SDK;

public class CreditsPage : TTUIPage
{
    private CommonTopPage commonTopPage;

    public CreditsPage()
        : base(UIType.Normal, UIMode.HideOther, UILife.UnGlobal, UILayer.LAYER1)
    {
        prefabName = "UI/credits";
    }

    public override void Active()
    {
        base.Active();
        // GetPageInstance is used, so the top bar must already exist; this page does not show it
        // itself.
        commonTopPage = TTUIPage.GetPageInstance<CommonTopPage>();
        commonTopPage.HideSetBackMoreGameBtn(true);
        commonTopPage.FreshPageName("CREDITES");
    }

    public override void UpdateStart()
    {
        base.UpdateStart();
        TUGlobalSingleton<SDKConnect>.Singleton.ShowFeatureviewRect(1);
    }

    public override void Hide()
    {
        base.Hide();
        TUGlobalSingleton<SDKConnect>.Singleton.HideFeatureview();
    }
}
