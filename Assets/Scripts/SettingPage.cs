/*
 * Shows a settings panel of four two-choice rows (steering, throttle, music, notifications) and a
 * credits button. Awake binds each row's widgets through InitButton and wires each choice to a
 * GameGlobalData field, or to UICommon.AudioMute for music. Active redraws every row from those
 * same fields each time the page shows. ButtonStateChange plays the click sound and swaps which
 * side is selectable and highlighted. UpdateStart shows a feature view and Hide removes it.
 */
using UnityEngine;
using wh;
using wh.Utility;
using galmetra.SDK;

public class SettingPage : TTUIPage
{
    #region Codes

    /// <summary>
    /// Holds one row's two choice buttons with their labels and mask sprites; each button is added
    /// on its mask sprite's object, so the recolored sprite is also the click target.
    /// </summary>
    class ButtonGroup
    {
        public UIButton left;
        public UIButton right;
        public UILabel leftText;
        public UISprite leftMask;
        public UILabel rightText;
        public UISprite rightMask;
    }

    ButtonGroup steering = new ButtonGroup();
    ButtonGroup throttle = new ButtonGroup();
    ButtonGroup music = new ButtonGroup();
    ButtonGroup notify = new ButtonGroup();
    UIButton creditsBtn;
    CommonTopPage commonTopPage;

    public SettingPage()
        : base(UIType.Normal, UIMode.HideOther, UILife.UnGlobal, UILayer.LAYER1)
    {
        prefabName = "UI/settingpanel";
    }

    public override void Awake()
    {
        base.Awake();

        InitButton(steering, "setting_steering");
        InitButton(throttle, "setting_throttle");
        InitButton(music, "setting_music");
        InitButton(notify, "setting_notify");

        Transform settingTsf = transformCached.FindChild("setting_setting");
        creditsBtn = settingTsf.FindChild("setting_ok").gameObject.AddButton();

        // The left side of each row stands for the value Active tests for (Lift, Auto, audio on,
        // notify on), so a click and a later Active light the same side.
        EventDelegate.Set(steering.left.onClick, delegate()
        {
            ButtonStateChange(steering, true);
            TUGlobalSingleton<GameGlobalData>.Singleton.steeringType = "Lift";
        });
        EventDelegate.Set(steering.right.onClick, delegate()
        {
            ButtonStateChange(steering, false);
            TUGlobalSingleton<GameGlobalData>.Singleton.steeringType = "Button";
        });
        EventDelegate.Set(throttle.left.onClick, delegate()
        {
            ButtonStateChange(throttle, true);
            TUGlobalSingleton<GameGlobalData>.Singleton.throttleType = "Auto";
        });
        EventDelegate.Set(throttle.right.onClick, delegate()
        {
            ButtonStateChange(throttle, false);
            TUGlobalSingleton<GameGlobalData>.Singleton.throttleType = "Manual";
        });
		// Both music choices make the same AudioMute call and differ only in the highlight; on the
		// next Active the lit side comes from isAudioOn, with true lighting the left side.
		EventDelegate.Set(music.left.onClick, delegate(){
			ButtonStateChange(music, true);
			TUSingleton<UICommon>.Singleton.AudioMute();
			});
		EventDelegate.Set(music.right.onClick, delegate(){
			ButtonStateChange(music, false);
			TUSingleton<UICommon>.Singleton.AudioMute();
			});
        EventDelegate.Set(notify.left.onClick, delegate()
        {
            ButtonStateChange(notify, true);
            TUGlobalSingleton<GameGlobalData>.Singleton.isNotifyOn = true;
        });
        EventDelegate.Set(notify.right.onClick, delegate()
        {
            ButtonStateChange(notify, false);
            TUGlobalSingleton<GameGlobalData>.Singleton.isNotifyOn = false;
        });

        EventDelegate.Set(creditsBtn.onClick, delegate()
        {
            TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button", false, 1f, 1f);
            TTUIPage.ShowPage<CreditsPage>();
        });
    }

    public override void Active()
    {
        base.Active();

        // String comparison picks the side: any steeringType other than Lift, null included,
        // lights the right side; throttle lights the left side only for Auto.
        ButtonStateChange(steering, TUGlobalSingleton<GameGlobalData>.Singleton.steeringType == "Lift");
        ButtonStateChange(throttle, TUGlobalSingleton<GameGlobalData>.Singleton.throttleType == "Auto");
		ButtonStateChange(music, TUGlobalSingleton<GameGlobalData>.Singleton.isAudioOn);
        ButtonStateChange(notify, TUGlobalSingleton<GameGlobalData>.Singleton.isNotifyOn);
        commonTopPage = TTUIPage.GetPageInstance<CommonTopPage>();
        commonTopPage.HideSetBackMoreGameBtn(true);
        commonTopPage.FreshPageName("SETTING");
    }

    public override void UpdateStart()
    {
        base.UpdateStart();
        TUGlobalSingleton<galmetra.SDK.SDKConnect>.Singleton.ShowFeatureviewRect(1);
    }

    public override void Hide()
    {
        base.Hide();
        TUGlobalSingleton<galmetra.SDK.SDKConnect>.Singleton.HideFeatureview();
    }

    /// <summary>
    /// Resolves four widgets by formatted path under setting_setting, e.g. path setting_music gives
    /// setting_music/setting_choose_bg/setting_txt1 for the left label; a missing child makes
    /// FindChild return null and the chained call throw.
    /// </summary>
    void InitButton(ButtonGroup btnGroup, string path)
    {
        Transform settingTsf = transformCached.FindChild("setting_setting");
        btnGroup.leftText = settingTsf.FindChild(string.Format("{0}/setting_choose_bg/setting_txt1", path)).GetComponent<UILabel>();
        btnGroup.leftMask = settingTsf.FindChild(string.Format("{0}/setting_choose_bg/setting_choose_button1", path)).GetComponent<UISprite>();
        btnGroup.left = btnGroup.leftMask.gameObject.AddButton();
        btnGroup.rightText = settingTsf.FindChild(string.Format("{0}/setting_choose_bg/setting_txt2", path)).GetComponent<UILabel>();
        btnGroup.rightMask = settingTsf.FindChild(string.Format("{0}/setting_choose_bg/setting_choose_button2", path)).GetComponent<UISprite>();
        btnGroup.right = btnGroup.rightMask.gameObject.AddButton();
    }

    /// <summary>
    /// isLeft true lights the left side and disables its button, leaving only the right side
    /// clickable, and false does the reverse. The music row is recognized by reference, since
    /// ButtonGroup does not override Equals, and is lit red instead of yellow. The unselected side
    /// is always white.
    /// </summary>
    void ButtonStateChange(ButtonGroup btnGroup, bool isLeft)
    {
        TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button", false, 1f, 1f);
        btnGroup.left.enabled = !isLeft;
        btnGroup.right.enabled = isLeft;
		if(btnGroup.Equals (music)){
			btnGroup.leftText.color = isLeft ? GameGlobalData.redCol : GameGlobalData.whiteCol; 
			btnGroup.leftMask.spriteName = isLeft ? "red" : "white";
			btnGroup.rightText.color = !isLeft ? GameGlobalData.redCol : GameGlobalData.whiteCol;
			btnGroup.rightMask.spriteName = !isLeft ? "red" : "white";

		}else{
			btnGroup.leftText.color = isLeft ? GameGlobalData.yellowCol : GameGlobalData.whiteCol; 
			btnGroup.leftMask.spriteName = isLeft ? "yellow" : "white";
			btnGroup.rightText.color = !isLeft ? GameGlobalData.yellowCol : GameGlobalData.whiteCol;
			btnGroup.rightMask.spriteName = !isLeft ? "yellow" : "white";
		}
    }

    #endregion
}
