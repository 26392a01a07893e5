/*
 * Shows the current mission before a run: its introduction, cash reward, one-way or two-way label,
 * best score and three star goals, all read from MissionParse. It also chooses between a start
 * button and an upgrade button. Awake locates the widgets once. Active sets up the top bar and
 * rewrites every field on each showing. In CAREER mode the bike's power rank must reach the
 * mission's requirement before start appears; start enters the Playing scene, and upgrade opens
 * the upgrade page.
 */
using System;
using UnityEngine;
using wh.Utility;

public class MissionPage : TTUIPage
{
    public MissionPage() : base(UIType.Normal, UIMode.HideOther, UILife.UnGlobal, UILayer.LAYER3)
    {
        prefabName = "UI/missionpanel";
    }
    public override void Awake()
    {
        base.Awake();
        InitMissionInfo();
    }
    public override void Active()
    {
        base.Active();
        // Unlike MainPage, the top bar instance is fetched on every activation; its back and
        // more-game buttons are hidden on this page.
        commonTopPage = GetPageInstance<CommonTopPage>();
        commonTopPage.HideSetBackMoreGameBtn(true);

        commonTopPage.FreshPageName("LEVEL");
        ClosePage<CommonDownPage>();

        TUSingleton<GarageControllor>.Singleton.ChangeMotoCenter(true,true);
        FreshMissionInfo();  
    }
    private Transform stagesDown;
    private UILabel missionIntroduceText;
    private UILabel missionBonusText;
    private UILabel motonameText;
    private UILabel powerneedText;
    private UISprite wayIcon;
    private UILabel wayText;
    private UILabel bestScoreText;
    private StarInfo[] starInfos;
    private UIButton startBtn;
    private UIButton upgradeBtn;
    private CommonTopPage commonTopPage;
    /// <summary>
    /// One star slot: the label with the score goal and the icon that turns gold once that star is
    /// earned.
    /// </summary>
    public class StarInfo
    {
        public UILabel condition;
        public UISprite icon;
    }
    
    private void InitMissionInfo()
    {
        motonameText = transformCached.FindChild("bikename").FindChild("bikename_txt").GetComponent<UILabel>();
        stagesDown = transformCached.FindChild("mission_down");
        var mission_bg = stagesDown.transform.FindChild("mission_bg").FindChild("mission_bg");
        missionBonusText = mission_bg.transform.FindChild("bonus/bonus_txt1").GetComponent<UILabel>();
        missionIntroduceText = mission_bg.transform.FindChild("mission/mission_txt").GetComponent<UILabel>();
        powerneedText = stagesDown.FindChild("mission_down_bg/need_txt").GetComponent<UILabel>();
        wayIcon = stagesDown.FindChild("mission_bg/mission_mid/mission_mid_score/way/way_icon").GetComponent<UISprite>();
        wayText = stagesDown.FindChild("mission_bg/mission_mid/mission_mid_score/way/way_txt").GetComponent<UILabel>();
        bestScoreText = stagesDown.FindChild("mission_bg/mission_mid/mission_mid_score/bestscore/bestscore_txt").GetComponent<UILabel>();
        // Three slots whose children are named mission_mid_star1 to mission_mid_star3, hence the
        // i+1 in the paths.
        starInfos = new StarInfo[3];
        var star = stagesDown.FindChild("mission_bg/mission_mid/mission_mid_star");
        for (int i = 0; i < starInfos.Length; ++i)
        {
            starInfos[i] = new StarInfo();
            starInfos[i].condition = star.FindChild(string.Format("mission_mid_star{0}/need_txt",i+1)).GetComponent<UILabel>();
            starInfos[i].icon = star.FindChild(string.Format("mission_mid_star{0}/star_icon", i+1)).GetComponent<UISprite>();
        }
        startBtn = stagesDown.FindChild("start").gameObject.AddButton();
        EventDelegate.Set(startBtn.onClick, () =>
        {
            TUGlobalSingleton<GameSceneManager>.Singleton.EnterScene(GameSceneManager.SceneType.Playing);
        });
        upgradeBtn = stagesDown.FindChild("upgrade").gameObject.AddButton();
        EventDelegate.Set(upgradeBtn.onClick, () =>
        {
            TUSingleton<UICommon>.Singleton.ShowUpgradePage(false);
        });
    }
    private void FreshMissionInfo()
    {
        missionIntroduceText.text = TUSingleton<MissionParse>.Singleton.GetCurrentMissionIntroduce();
        missionBonusText.text = TUSingleton<MissionParse>.Singleton.GetCurrentMissionRewardCash().ToString();
       
        // Only the exact strings "ONE WAY" and "TWO WAY" are handled; any other value leaves the
        // icon and text from the previous showing.
        if (TUGlobalSingleton<GameGlobalData>.Singleton.gameWay.Equals("ONE WAY"))
        {
            wayIcon.spriteName = "icon_oneway";
            wayText.text = "ONE WAY";
        }
        else if (TUGlobalSingleton<GameGlobalData>.Singleton.gameWay.Equals("TWO WAY"))
        {
            wayIcon.spriteName = "icon_twoway";
            wayText.text = "TWO WAY";
        }
        
        bestScoreText.text = string.Format("BEST SCORE:{0}",TUSingleton<MissionParse>.Singleton.GetCurrentMissionBestScore());

        var star = TUSingleton<MissionParse>.Singleton.GetCurrentMissionStarCondition();
        var level = TUSingleton<MissionParse>.Singleton.GetCurrentMissionStarLevel();
        for (int i = 0; i < starInfos.Length; ++i)
        {
            // The conditions are laid out in reverse, so with three slots slot 0 shows star[2] and
            // slot 2 shows star[0].
            starInfos[i].condition.text = string.Format("GET {0} SCORES", star[starInfos.Length-i-1]);
            // Slots below the earned star level get the gold icon. Example: level 2 colours slots
            // 0 and 1 and leaves slot 2 grey; level 0 leaves all grey.
            if (i < level)
            {
                starInfos[i].icon.spriteName = "icon_starb2";
            }
            else
            {
                starInfos[i].icon.spriteName = "icon_stargrey";
            }
        }
        // Runs last, after all text is set, so the start and upgrade buttons reflect the bike as
        // it is now.
        FreshPowerNeed();
    }
    private void FreshPowerNeed()
    {
        // The power check applies only in CAREER mode. In other modes start is shown and enabled
        // and upgrade hidden.
        if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("CAREER"))
        {
            int needPR = TUSingleton<MissionParse>.Singleton.GetCurrentMissionPR();
            float motoPR = TUSingleton<MotorParse>.Singleton.curMotor.pr.CurrentPR;
            // Example: motoPR 120 against needPR 100 shows start and a green 120; motoPR 80 shows
            // the upgrade button and a red 80. Equal values count as enough.
            if (motoPR >= needPR)
            {
                // Start is still shown but disabled when the current mission level is above
                // userMissionLevelMax.
                if (TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevel > TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevelMax )
                {
                    startBtn.enabled = false;
                }
                else
                {
                    startBtn.enabled = true;
                }
                // Exactly one of start and upgrade is active after this branch and the one below.
                startBtn.gameObject.SetActiveRecursively(true);
                upgradeBtn.gameObject.SetActiveRecursively(false);
                // NGUI colour tags: grey caption, bike rank in green (red below), required rank in
                // white, and each [-] restores the previous colour.
                powerneedText.text = string.Format("[4A4A4A]RANK NEED:[-][00FF00]{0}[-]/[FFFFFF]{1}[-]", motoPR, needPR);
            }
            else
            {
                startBtn.gameObject.SetActiveRecursively(false);
                upgradeBtn.gameObject.SetActiveRecursively(true);
                powerneedText.text = string.Format("[4A4A4A]RANK NEED:[-][FF0000]{0}[-]/[FFFFFF]{1}[-]", motoPR, needPR);
            }
        }
        else
        {
            startBtn.enabled = true;
            startBtn.gameObject.SetActiveRecursively(true);
            upgradeBtn.gameObject.SetActiveRecursively(false);
        }
    }
}
