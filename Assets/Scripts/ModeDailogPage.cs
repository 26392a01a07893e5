/*
 * Runs the entry dialog for the POLICE CHASE, ENDLESS and TIME TRAIL modes. It shows the mode
 * title, three star score targets with their rewards, and a start button. The start is free once
 * the mode's free cooldown has run out, and otherwise costs gold or cash at a price that rises
 * with paid plays. Per-mode state lives in GameContext: the number of paid plays since the last
 * free run, and the time of that free run in seconds kept as a string. Active calls FreshNextFree
 * before FreshFreeStartButton because the latter reads the isFree value the former sets. A feature
 * view is shown from UpdateStart and hidden again in Hide.
 */
using System;
using UnityEngine;
using wh.Utility;
using galmetra.SDK;
using jalriNor.Cs;


public class ModeDailogPage : TTUIPage
{
    /// <summary>
    /// A struct, so fields are written through bonusInfo[index] directly; copying an element into a
    /// local and assigning to it would not change the array.
    /// </summary>
    struct BonusInfo
    {
        public UILabel targetScore;//目标分数
        public UISprite icon;
        public UILabel num;
    }
    private UIButton startBtn;
    private BonusInfo[] bonusInfo = new BonusInfo[3];
    private UISprite spendIcon;
    private UILabel spendText;
    private UILabel spendFreeText;
    private UILabel titleText;
    private UILabel nextFreeText;

    /// <summary>
    /// Set only by FreshNextFree; the start handler and FreshFreeStartButton both read it.
    /// </summary>
    private bool isFree = false;

    /// <summary>
    /// Filled from the price table by FreshFreeStartButton on the paid path; until then no currency
    /// matches and a paid start does nothing.
    /// </summary>
    private string spendCurrency = string.Empty;
    private int spendPrice = 100;
    public ModeDailogPage() : base(UIType.Normal, UIMode.HideOther, UILife.UnGlobal, UILayer.LAYER2)
    {
        prefabName = "UI/modetanchuang";
    }
    public override void Awake()
    {
        base.Awake();
        InitTitle();
        InitBonusInfo();
        InitStartButton();
        InitNextFree();
    }
    public override void Active()
    {
        base.Active();
        FreshTitle();
        FreshNextFree();
        FreshBonusInfo();
        FreshFreeStartButton();
    }
    public override void UpdateStart()
    {
        base.UpdateStart();
        TUGlobalSingleton<SDKConnect>.Singleton.ShowFeatureviewRect(1);
    }
    public override void Hide()
    {
        base.Hide();
        // Undoes the ShowFeatureviewRect(1) call made in UpdateStart.
        TUGlobalSingleton<SDKConnect>.Singleton.HideFeatureview();
    }
    private void InitTitle()
    {
        titleText = transformCached.FindChild("window/top/mode_txt").GetComponent<UILabel>();
    }
    private void FreshTitle()
    {
        // Only these three mode strings set a title; any other mode leaves the previous text.
        if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("POLICE CHASE"))
        {
            titleText.text = "POLICE:";
        }
        else if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("ENDLESS"))
        {
            titleText.text = "ENDLESS:";
        }
        else if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("TIME TRAIL"))
        {
            titleText.text = "TIME TRIAL:";
        }
    }
    private void InitBonusInfo()
    {
        var star = transformCached.FindChild("window/star");
        // i counts 3 down to 1 and index = 3 - i, so slot 0 binds child star3 and slot 2 binds
        // star1.
        for (int i = bonusInfo.Length; i > 0; --i)
        {
            var index = bonusInfo.Length - i;
            bonusInfo[index].targetScore = star.FindChild(string.Format("star{0}/txt",i)).GetComponent<UILabel>();
            bonusInfo[index].icon = star.FindChild(string.Format("star{0}/cash_pic", i)).GetComponent<UISprite>();
            bonusInfo[index].num = star.FindChild(string.Format("star{0}/cash_txt", i)).GetComponent<UILabel>();
        }
    }
    private void FreshBonusInfo()
    {
        var star = TUSingleton<MissionParse>.Singleton.GetCurrentMissionStarCondition();
        var bonus = TUSingleton<MissionParse>.Singleton.GetMissionStarBounus();
        for (int i = 0; i < bonusInfo.Length; ++i)
        {
            // Because of that mapping, star[0] and bonus[0] appear in the star3 child and star[2]
            // in star1.
            bonusInfo[i].targetScore.text = string.Format("SCORE > {0}", star[i]);
            // A currency other than gold or cash keeps the previous sprite, though the amount is
            // still written.
            if (bonus[i].currency.Equals("gold"))
            {
                bonusInfo[i].icon.spriteName = "icon_gold1";
            }
            else if (bonus[i].currency.Equals("cash"))
            {
                bonusInfo[i].icon.spriteName = "icon_buck1";
            }
            bonusInfo[i].num.text = bonus[i].num.ToString();
        }
    }

    private void InitStartButton()
    {
        startBtn = transformCached.FindChild("window/start").gameObject.AddButton();
        EventDelegate.Set(startBtn.onClick, () =>
        {
            // A free start resets the mode's paid play count to 0 and stores the current time as
            // the last free run. That restarts the cooldown and drops the next price back to
            // price.num[0].
            if (isFree)
            {
                // Stays -1 for an unrecognised mode, which FreshNewTip ignores.
                int modeIndex = -1;
                if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("POLICE CHASE"))
                {
                    modeIndex = 0;
                    GameContext.Instance.police_chase_playtimes = 0;
                    GameContext.Instance.police_chase_date = TimeUtility.DateTimeToSeconds(DateTime.Now).ToString();
                }
                else if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("ENDLESS"))
                {
                    modeIndex = 1;
                    GameContext.Instance.endless_playtimes = 0;
                    GameContext.Instance.endless_date = TimeUtility.DateTimeToSeconds(DateTime.Now).ToString();
                }
                else if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("TIME TRAIL"))
                {
                    modeIndex = 2;
                    GameContext.Instance.time_trial_playtimes = 0;
                    GameContext.Instance.time_trial_date = TimeUtility.DateTimeToSeconds(DateTime.Now).ToString();
                }
                FreshNewTip(modeIndex);
                    TUGlobalSingleton<GameSceneManager>.Singleton.EnterScene(GameSceneManager.SceneType.Playing);
            }
            else
            {
                //spend
                var isSpended = false;
                // spendCurrency comes from the price table in FreshFreeStartButton. If it is
                // neither gold nor cash, nothing is spent and the game does not start.
                if (spendCurrency.Equals("gold"))
                {
                    // With too little gold the shop page opens instead and isSpended stays false,
                    // so the game does not start.
                    if (TUGlobalSingleton<GameGlobalData>.Singleton.userCoin >= spendPrice)
                    {
                        isSpended = true;
                        TUSingleton<UICommon>.Singleton.SpendCoin("Mode Spend", spendPrice);
                    }
                    else
                    {
                        TUSingleton<UICommon>.Singleton.ShowShopPage(false);
                    }
                }
                else if (spendCurrency.Equals("cash"))
                {
                    if (TUGlobalSingleton<GameGlobalData>.Singleton.userCash >= spendPrice)
                    {
                        TUSingleton<UICommon>.Singleton.SpendCash("Mode Spend", spendPrice);
                        isSpended = true;
                    }
                    else
                    {
                        TUSingleton<UICommon>.Singleton.ShowShopPage(true);
                    }
                }

                // A paid start adds one to the mode's play count, so the next FreshFreeStartButton
                // reads the next entry of price.num.
                if (isSpended)
                {

                    int modeIndex = -1;
                    if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("POLICE CHASE"))
                    {
                        GameContext.Instance.police_chase_playtimes += 1;
                        modeIndex = 0;
                    }
                    else if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("ENDLESS"))
                    {
                        GameContext.Instance.endless_playtimes += 1;
                        modeIndex = 1;
                    }
                    else if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("TIME TRAIL"))
                    {
                        GameContext.Instance.time_trial_playtimes += 1;
                        modeIndex = 2;
                    }
                    FreshNewTip(modeIndex);
                    TUGlobalSingleton<GameSceneManager>.Singleton.EnterScene(GameSceneManager.SceneType.Playing);
                }
            }
        });
        spendFreeText = startBtn.transform.FindChild("start1/cash_free").GetComponent<UILabel>();
        spendText = startBtn.transform.FindChild("start1/cash_txt").GetComponent<UILabel>();
        spendIcon = startBtn.transform.FindChild("start1/cash_icon").GetComponent<UISprite>();
    }

    private void FreshNewTip(int index)
    {
        if (index >= 0)
        {
            // Sets the mode's flag in modeNewState the first time that mode is started; a flag
            // already set is left alone.
            int value = MathUtility.GetFlagValue(TUGlobalSingleton<GameGlobalData>.Singleton.modeNewState, index);
            if (value == 0)
            {
                TUGlobalSingleton<GameGlobalData>.Singleton.modeNewState = MathUtility.SetFlagValue(TUGlobalSingleton<GameGlobalData>.Singleton.modeNewState, index);
            }
        }
    }

    private void FreshFreeStartButton()
    {
        if (isFree)
        {
            spendIcon.enabled = false;
            spendText.enabled = false;
            spendFreeText.enabled = true;
        }
        else
        {
            spendIcon.enabled = true;
            spendText.enabled = true;
            spendFreeText.enabled = false;
            // The play count is clamped to 2 and written back before indexing, so price.num needs
            // at least three entries. Example: 5 paid plays become 2 and the price is
            // price.num[2]. An unrecognised mode keeps the last spendPrice.
            var price = TUSingleton<MissionParse>.Singleton.GetEntrancePrice();
            spendCurrency = price.currency;

            if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("POLICE CHASE"))
            {
                if (GameContext.Instance.police_chase_playtimes > 2)
                {
                    GameContext.Instance.police_chase_playtimes = 2;
                }
                        spendPrice = price.num[GameContext.Instance.police_chase_playtimes];
            }
            else if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("ENDLESS"))
            {
                if (GameContext.Instance.endless_playtimes > 2)
                {
                    GameContext.Instance.endless_playtimes = 2;
                }
                        spendPrice = price.num[GameContext.Instance.endless_playtimes];
            }
            else if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("TIME TRAIL"))
            {
                if (GameContext.Instance.time_trial_playtimes > 2)
                {
                    GameContext.Instance.time_trial_playtimes = 2;
                }
                        spendPrice = price.num[GameContext.Instance.time_trial_playtimes];
            }

            if (spendCurrency.Equals("gold"))
            {
                spendIcon.spriteName = "icon_gold";
            }
            else if (spendCurrency.Equals("cash"))
            {
                spendIcon.spriteName = "icon_cash";
            }
            spendText.text = spendPrice.ToString();
        }
    }

    private void InitNextFree()
    {
        nextFreeText = transformCached.FindChild("window/down/freetime_txt").GetComponent<UILabel>();
    }
    private static double FreeTimeLeft(string mode)
    {
        // GetFreeTime is in hours; it is turned into seconds to match the stored dates. Example: 4
        // hours gives 14400 s, and a last free run 3600 s ago leaves 10800 s.
        double modeLimit = TUSingleton<MissionParse>.Singleton.GetFreeTime(mode) * 60 * 60;
        double lastPlaydDate = 0;
        if (mode.Equals("POLICE CHASE"))
        {
            // The stored date must be a numeric string, or double.Parse throws. For an
            // unrecognised mode lastPlaydDate stays 0, which makes the result hugely negative and
            // so free.
            lastPlaydDate = double.Parse(GameContext.Instance.police_chase_date);
        }
        else if (mode.Equals("ENDLESS"))
        {
            lastPlaydDate = double.Parse(GameContext.Instance.endless_date);
        }
        else if (mode.Equals("TIME TRAIL"))
        {
            lastPlaydDate = double.Parse(GameContext.Instance.time_trial_date);
        }
        double curTime = TimeUtility.DateTimeToSeconds(DateTime.Now);

        // A negative result means the cooldown has passed and the next start is free.
        return modeLimit - (curTime - lastPlaydDate);

    }
    /// <summary>
    /// Public and static so other pages can check whether a mode's start is free without opening
    /// this dialog.
    /// </summary>
    public static bool IsFree(string mode)
    {
        return FreeTimeLeft(mode) < 0;
    }

    private void FreshNextFree()
    {
        var surplusTime = FreeTimeLeft(TUGlobalSingleton<GameGlobalData>.Singleton.gameMode);
        // Recomputed on every activation and again when the countdown below completes, which then
        // also refreshes the start button.
        isFree = surplusTime < 0;
        if (isFree)
        {
            nextFreeText.enabled = false;
        }
        else
        {
            nextFreeText.enabled = true;
            
            // The countdown ignores time scale, so it keeps running while the game is paused or
            // slowed. The label is rewritten on every tick, and the start turns free when it runs out.
            TUSingleton<SmartTimer>.Singleton.SubscribePool(SmartTimer.TimerName.ModeFreeTime, surplusTime, false, TimeEventType.IngoreTimeScale).OnUpdate(e =>
            {
                nextFreeText.text = string.Format("NEXT FREE IN: {0}", TimeUtility.TimeToString(e.surplusTimeRound, true, true, true, ':'));
            }).OnComplete(() => { FreshNextFree(); FreshFreeStartButton(); }).Start();
        }
    }
}
