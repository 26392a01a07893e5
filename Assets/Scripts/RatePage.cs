/*
 * Rating popup: the rate button passes a fixed app identifier to SDKConnect.Rate and then closes
 * the page, while the back button only closes it.
 */
using UnityEngine;
using wh.Utility;

public class RatePage : TTUIPage
{
    UIButton rateBtn;
    UIButton closeBtn;
    public RatePage()
        : base(UIType.PopUp, UIMode.NeedBack, UILife.UnGlobal, UILayer.LAYER2)
    {
        prefabName = "UI/ratepanel";
    }
    public override void Awake()
    {
        base.Awake();
        rateBtn = transformCached.FindChild("rate/rate_button").gameObject.AddButton();
        closeBtn = transformCached.FindChild("rate/rate_top/back").gameObject.AddButton();
        EventDelegate.Set(rateBtn.onClick, () =>
        {
            // The page closes after the rate request, so the popup does not reopen its choice once
            // the player has been sent to rate.
            TUGlobalSingleton<galmetra.SDK.SDKConnect>.Singleton.Rate("com.example.motocity");
            ClosePage(this);
        });
        EventDelegate.Set(closeBtn.onClick, () =>
        {
            ClosePage(this);
        });
    }
}
