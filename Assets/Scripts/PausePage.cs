/*
 * Runs the in-game pause screen. Opening it pauses the game, shows the shared top bar and sets
 * three two-way toggles (steering, throttle, music) from GameGlobalData. Toggle clicks write the
 * choice straight back to GameGlobalData or call AudioMute, and Hide asks InGamePage to refresh
 * its settings. Home and restart set isPause before closing so Hide skips
 * CountDownManager.PausePlay, while continue leaves it false so Hide calls it.
 */
using System;
using UnityEngine;
using wh.Utility;

public class PausePage : TTUIPage
{
    UIButton homeBtn;
    UIButton restartBtn;
    UIButton continueBtn;
    CommonTopPage commonTopPage;
    /// <summary>
    /// In each group the left side is the first option: Lift steering, Auto throttle, audio on.
    /// </summary>
    ButtonGroup steering = new ButtonGroup();
    ButtonGroup throttle = new ButtonGroup();
    ButtonGroup music = new ButtonGroup();
    /// <summary>
    /// Reset to false in Active; true means the page was left through home or restart rather than
    /// continue.
    /// </summary>
    public bool isPause;
    InGamePage ingamePage;
    TutorialPage tutorialPage;
    public PausePage()
        : base(UIType.Normal, UIMode.HideOther, UILife.UnGlobal, UILayer.LAYER1)
    {
        prefabName = "UI/pausepanel";
    }
    public override void Awake()
    {
        base.Awake();
        tutorialPage = GetPageInstance<TutorialPage>();
        // Kept so Hide can ask the in-game page to refresh its settings after the player has
        // changed them here.
        ingamePage = GetPageInstance<InGamePage>();
        InitButton(steering, "pause_steering");
        InitButton(throttle, "pause_throttle");
        InitButton(music, "pause_music");
        homeBtn = transformCached.FindChild("pause_buttons/pause_home_button").gameObject.AddButton();
        restartBtn = transformCached.FindChild("pause_buttons/pause_restart_button").gameObject.AddButton();
        continueBtn = transformCached.FindChild("pause_buttons/pause_continue_button").gameObject.AddButton();
        // Each handler restyles its group, then stores the string that Active compares against
        // ("Lift" or "Auto") to pick the highlighted side.
        EventDelegate.Set(steering.left.onClick, () =>
        {
            ButtonStateChange(steering, true);
            TUGlobalSingleton<GameGlobalData>.Singleton.steeringType = "Lift";
            
        });
        EventDelegate.Set(steering.right.onClick, () =>
        {
            ButtonStateChange(steering, false);
            TUGlobalSingleton<GameGlobalData>.Singleton.steeringType = "Button";
            
        });
        EventDelegate.Set(throttle.left.onClick, () =>
        {
            ButtonStateChange(throttle, true);
            TUGlobalSingleton<GameGlobalData>.Singleton.throttleType = "Auto";
            
        });
        EventDelegate.Set(throttle.right.onClick, () =>
        {
            ButtonStateChange(throttle, false);
            TUGlobalSingleton<GameGlobalData>.Singleton.throttleType = "Manual";
            
        });
        EventDelegate.Set(music.left.onClick, () =>
        {
            ButtonStateChange(music, true);
            // Both music sides call the same AudioMute; the highlighted side comes from which side
            // was clicked, and Active redraws it from isAudioOn.
            TUSingleton<UICommon>.Singleton.AudioMute();
        });
        EventDelegate.Set(music.right.onClick, () =>
        {
            ButtonStateChange(music, false);
            TUSingleton<UICommon>.Singleton.AudioMute();
        });
        EventDelegate.Set(homeBtn.onClick, () =>
        {
            // Set before ClosePage so Hide sees true and does not call PausePlay when leaving to
            // the home screen.
            isPause = true;
            ClosePage(this);
            TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button", false, 1f, 1f);
            TUSingleton<UICommon>.Singleton.HomeBtnCallback(0);
        });
        EventDelegate.Set(restartBtn.onClick, () =>
        {
            isPause = true;
            ClosePage(this);
            TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button", false, 1f, 1f);
            TUSingleton<UICommon>.Singleton.RePlayBtnCallback();
        });
        EventDelegate.Set(continueBtn.onClick, () =>
        {
            // isPause stays false here, so Hide calls CountDownManager.PausePlay.
            ClosePage(this);
            TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button", false, 1f, 1f);
        });
    }
    public override void Active()
    {
        base.Active();
        // Shown here and closed again in Hide, so the top bar is tied to this page's lifetime.
        commonTopPage = ShowPage<CommonTopPage>();
        commonTopPage.HideSetBackMoreGameBtn(true);
        commonTopPage.FreshPageName("PAUSE");
        isPause = false;
        TUSingleton<GameControllor>.Singleton.GamePause(true);
        Check(steering, TUGlobalSingleton<GameGlobalData>.Singleton.steeringType == "Lift");
        Check(throttle, TUGlobalSingleton<GameGlobalData>.Singleton.throttleType == "Auto");
        // For music, left means audio on, so a true isAudioOn highlights the left side in red.
        Check(music, TUGlobalSingleton<GameGlobalData>.Singleton.isAudioOn);
        
    }
    public override void Hide()
    {
        base.Hide();
        ingamePage.FreshSetting();
        ClosePage<CommonTopPage>();
        TUGlobalSingleton<galmetra.SDK.SDKConnect>.Singleton.HideFeatureview();
        if (!isPause)
        {
            TUSingleton<CountDownManager>.Singleton.PausePlay();
        }
    }
    public override void UpdateStart()
    {
        base.UpdateStart();

        TUGlobalSingleton<galmetra.SDK.SDKConnect>.Singleton.ShowFeatureviewRect(1);
    }
    /// <summary>
    /// Finds each side's label and mask sprite under pause_setting/{path}/pause_choose_bg, and
    /// attaches the clickable button to the mask sprite.
    /// </summary>
    void InitButton(ButtonGroup btnGroup, string path)
    {
        Transform trans = transformCached.FindChild("pause_setting");
        btnGroup.leftText = trans.FindChild(string.Format("{0}/pause_choose_bg/pause_txt1", path)).GetComponent<UILabel>();
        btnGroup.leftMask = trans.FindChild(string.Format("{0}/pause_choose_bg/pause_choose_button1", path)).GetComponent<UISprite>();
        btnGroup.left = btnGroup.leftMask.gameObject.AddButton();
        btnGroup.rightText = trans.FindChild(string.Format("{0}/pause_choose_bg/pause_txt2", path)).GetComponent<UILabel>();
        btnGroup.rightMask = trans.FindChild(string.Format("{0}/pause_choose_bg/pause_choose_button2", path)).GetComponent<UISprite>();
        btnGroup.right = btnGroup.rightMask.gameObject.AddButton();
    }
    void ButtonStateChange(ButtonGroup btnGroup, bool isLeft)
    {
        Check(btnGroup, isLeft);
    }
    /// <summary>
    /// Marks one side as selected. For example, Check(throttle, true) disables throttle.left,
    /// enables throttle.right, and paints left yellow and right white. It plays the click sound
    /// every time, including the three calls from Active.
    /// </summary>
    void Check(ButtonGroup btnGroup, bool isLeft)
    {
        TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button", false, 1f, 1f);
        btnGroup.left.enabled = !isLeft;
        btnGroup.right.enabled = isLeft;
        // Reference comparison against the music field, since ButtonGroup does not override
        // Equals; music highlights in red, the other groups in yellow.
        if (btnGroup.Equals(music))
        {
            btnGroup.leftText.color = isLeft ? GameGlobalData.redCol : GameGlobalData.whiteCol;
            btnGroup.leftMask.spriteName = isLeft ? "red" : "white";
            btnGroup.rightText.color = !isLeft? GameGlobalData.redCol : GameGlobalData.whiteCol;
            btnGroup.rightMask.spriteName = !isLeft? "red" : "white";
        }
        else
        {
            btnGroup.leftText.color = isLeft ? GameGlobalData.yellowCol : GameGlobalData.whiteCol;
            btnGroup.leftMask.spriteName = isLeft ? "yellow" : "white";
            btnGroup.rightText.color = !isLeft ? GameGlobalData.yellowCol : GameGlobalData.whiteCol;
            btnGroup.rightMask.spriteName = !isLeft ? "yellow" : "white";
        }
    }
    class ButtonGroup
    {
        public UIButton left;
        public UIButton right;
        public UILabel leftText;
        public UISprite leftMask;
        public UILabel rightText;
        public UISprite rightMask;
    }
}
