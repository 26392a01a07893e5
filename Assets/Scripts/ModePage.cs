/*
 * Builds the mode-selection screen. Four mode entries are bound to their buttons once in Awake.
 * Each time the page becomes active, it refreshes the top bar, the quest badge and each lockable
 * mode's lock, badge and level text from saved progress. A click stores the chosen mode name and
 * "ONE WAY" in GameGlobalData, then opens CareerPage for CAREER or ModeDailogPage for the others.
 * modeDic, keyed by mode name, is the shared list that both the click wiring and the refresh walk.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using wh.Utility;
using jalriNor.Cs;

public class ModePage : TTUIPage
{
    Transform modeTsf;
    UIButton questBtn;
    GameObject questNew;
    CommonTopPage commonTopPage;
    /// <summary>
    /// Index 0 marks the mode that is never locked. Indices 1 to 3 map to unlock and new-state
    /// flags 0 to 2 in FreshMode, and only those three entries get lock, level-text and badge
    /// widgets in InitMode.
    /// </summary>
    ModeInfo careerBtn = new ModeInfo("CAREER", 0);
    ModeInfo policeChaseBtn = new ModeInfo("POLICE CHASE", 1);
    ModeInfo endlessBtn = new ModeInfo("ENDLESS", 2);
    ModeInfo timerTrialBtn = new ModeInfo("TIME TRAIL", 3);
    /// <summary>
    /// Keyed by mode name, which is also the value written to gameMode on click, so names must stay
    /// distinct or Add throws.
    /// </summary>
    Dictionary<string, ModeInfo> modeDic = new Dictionary<string, ModeInfo>();
    public ModePage()
    : base(UIType.Normal, UIMode.HideOther, UILife.UnGlobal, UILayer.LAYER1)
    {
        prefabName = "UI/modepanel";
    }
    public override void Awake()
    {
        base.Awake();
        // Fetched here rather than in Active, because Active calls into it straight away and needs
        // it set.
        commonTopPage = GetPageInstance<CommonTopPage>();
        InitMode();
        InitQuest();
    }
    public override void Active()
    {
        base.Active();
        TUSingleton<GarageControllor>.Singleton.ChangeMotoCenter(true, false);
        commonTopPage.HideSetBackMoreGameBtn(true);
        commonTopPage.FreshPageName("MODE");
        commonTopPage.FreshMoney();
        ClosePage<CommonDownPage>();
        FreshQuest();
        FreshMode();
    }

    public override void UpdateStart()
    {
        base.UpdateStart();

        // Paired with HideFeatureview in Hide, so the feature view is shown while this page is up
        // and removed when it hides.
        TUGlobalSingleton<galmetra.SDK.SDKConnect>.Singleton.ShowFeatureviewRect(1);
    }
    public override void Hide()
    {
        base.Hide();
        TUGlobalSingleton<galmetra.SDK.SDKConnect>.Singleton.HideFeatureview();
    }
    void InitMode()
    {
        modeTsf = transformCached.FindChild("mode_mode");
        careerBtn.btn = modeTsf.FindChild("mode_career").gameObject.AddButton();
        policeChaseBtn.btn = modeTsf.FindChild("mode_police").gameObject.AddButton();
        policeChaseBtn.lockGo = policeChaseBtn.btn.transform.FindChild("mode_police_lock").gameObject;
        policeChaseBtn.needText = policeChaseBtn.btn.transform.FindChild("mode_police_lock/mode_police_lock_txt").GetComponent<UILabel>();
        policeChaseBtn.newSp = policeChaseBtn.btn.transform.FindChild("mode_police_new").GetComponent<UISprite>();
        endlessBtn.btn = modeTsf.FindChild("mode_endless").gameObject.AddButton();
        endlessBtn.lockGo = endlessBtn.btn.transform.FindChild("mode_endless_lock").gameObject;
        endlessBtn.needText = endlessBtn.btn.transform.FindChild("mode_endless_lock/mode_endless_lock_txt").GetComponent<UILabel>();
        endlessBtn.newSp = endlessBtn.btn.transform.FindChild("mode_endless_new").GetComponent<UISprite>();
        timerTrialBtn.btn = modeTsf.FindChild("mode_time").gameObject.AddButton();
        timerTrialBtn.lockGo = timerTrialBtn.btn.transform.FindChild("mode_time_lock").gameObject;
        timerTrialBtn.needText = timerTrialBtn.btn.transform.FindChild("mode_time_lock/mode_time_lock_txt").GetComponent<UILabel>();
        timerTrialBtn.newSp = timerTrialBtn.btn.transform.FindChild("mode_time_new").GetComponent<UISprite>();
        // Clearing first keeps Add from throwing on duplicate keys if this setup runs again.
        modeDic.Clear();
        modeDic.Add(careerBtn.data.name, careerBtn);
        modeDic.Add(policeChaseBtn.data.name, policeChaseBtn);
        modeDic.Add(endlessBtn.data.name, endlessBtn);
        modeDic.Add(timerTrialBtn.data.name, timerTrialBtn);
        foreach (var item in modeDic)
        {
            // Copies the loop entry into a fresh local so each click handler captures its own mode
            // rather than one variable shared across iterations.
            var pair = item;
            EventDelegate.Set(pair.Value.btn.onClick, () =>
            {
                TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button", false, 1f, 1f);
                TUGlobalSingleton<GameGlobalData>.Singleton.gameMode = pair.Value.data.name;
                // Choosing any mode here resets gameWay to "ONE WAY", whatever it held before.
                TUGlobalSingleton<GameGlobalData>.Singleton.gameWay = "ONE WAY";
                // Compares the stored name, so this literal must match careerBtn's name exactly
                // for the career page to open.
                if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("CAREER"))
                {
                    ShowPage<CareerPage>();
                }
                else
                {
                    ShowPage<ModeDailogPage>();
                }
            });
        }
    }
    void InitQuest()
    {
        questBtn = transformCached.FindChild("mode_mode/mode_quest").gameObject.AddButton();
        questNew = transformCached.FindChild("mode_mode/mode_quest/mode_quest_new").gameObject;
        EventDelegate.Set(questBtn.onClick, () =>
        {
            TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button", false, 1f, 1f);
            ShowPage<QuestPage>();
        });
    }
    void FreshQuest()
    {
        // The quest button's new marker is shown while some completed quest still has an
        // uncollected reward.
        questNew.SetActiveRecursively(QuestPage.HasBonusUngot());
    }
    void FreshMode()
    {
        foreach (var pair in modeDic)
        {
            // The career entry (index 0) is skipped because it has no lock, badge or level-text
            // widgets to update.
            if (pair.Value.data.index > 0)
            {
                // Flags are zero-based from the first lockable mode: police chase (index 1) reads
                // flag 0, endless (2) reads flag 1, time trial (3) reads flag 2.
                var checkIndex = pair.Value.data.index - 1;
                //Mode Unlock
                var isModeUnlock = TUSingleton<UserInfoParse>.Singleton.ModeUnlockIndex.GetFlagValue(checkIndex);
                // Only a flag value of 1 counts as unlocked; any other value shows the lock, hides
                // the badge and disables the button.
                if (isModeUnlock == 1)
                {
                    //Mode New
                    var isModeNew = TUGlobalSingleton<GameGlobalData>.Singleton.modeNewState.GetFlagValue(checkIndex);
                    // A new-state flag of 0 means the mode has not been marked seen, so "iconnew"
                    // takes precedence over the "free" badge.
                    if (isModeNew == 0)
                    {
                        pair.Value.newSp.spriteName = "iconnew";
                        pair.Value.newSp.enabled = true;
                    }
                    else
                    {
                        var isFree = ModeDailogPage.IsFree(pair.Value.data.name);
                        if (isFree)
                        {
                            pair.Value.newSp.spriteName = "free";
                            pair.Value.newSp.enabled = true;
                        }
                        else
                        {
                            pair.Value.newSp.enabled = false;
                        }
                    }
                    pair.Value.btn.enabled = true;
                    pair.Value.lockGo.SetActiveRecursively(false);
                }
                else
                {
                    pair.Value.newSp.enabled = false;
                    pair.Value.btn.enabled = false;
                    pair.Value.lockGo.SetActiveRecursively(true);
                }
                // The level text is refreshed whether or not the mode is locked, and UnlockLevel
                // receives the mode index, not checkIndex.
                pair.Value.needText.text = string.Format("NEED LV {0}", TUSingleton<UserInfoParse>.Singleton.UnlockLevel(pair.Value.data.index));
            }
        }
    }
    /// <summary>
    /// Pairs one mode entry's widgets with its name and index; btn is set for every entry, the
    /// other widgets only for indices above 0.
    /// </summary>
    class ModeInfo
    {
        public UIButton btn;
        public UILabel needText;
        public UISprite newSp;
        public GameObject lockGo;
        public ModeData data;
        public ModeInfo(string _name, int _index)
        {
            data = new ModeData(_name, _index);
        }
    }
    class ModeData
    {
        public string name;
        public int index;
        public ModeData(string _name, int _index)
        {
            name = _name;
            index = _index;
        }
    }
}
