/*
 * Shows the career stage map as five swipeable pages of stage buttons, with one indicator dot per
 * page. InitStage finds the widgets once, and FreshStage then restyles every stage from the
 * unlocked maximum, the current mission and its star rating. A press and release on a page or
 * stage changes curPageIndex, and PageTween slides the anchor and updates the dots. Clicking an
 * unlocked stage sets userMissionLevel from the page index and slot, sets gameWay through Check,
 * then opens MissionPage.
 */
using UnityEngine;
using System.Collections.Generic;
using galmetra.SDK;
using wh.Utility;
using DG.Tweening;
using jalriNor.Cs;

public class CareerPage : TTUIPage
{
    /// <summary>
    /// Widget references for one stage button; state is restyled as locked, unlocked or current,
    /// and stars always holds three sprites.
    /// </summary>
    public class StageInfo
    {
        public GameObject go;
        public UISprite state;
        public UISprite weather;
        public UISprite[] stars;
        public UILabel level;

        public StageInfo()
        {
            stars = new UISprite[3];
        }
    }

    public class PageInfo
    {
        public GameObject page;
        public UISprite pagePoint;

        public PageInfo()
        { }
    }

    /// <summary>
    /// Filled page by page and child by child in InitStage, so a list position is the global
    /// mission index only while every page holds nine stages, matching the "* 9" arithmetic used
    /// elsewhere.
    /// </summary>
    List<StageInfo> stageInfos = new List<StageInfo>();
    const int PAGE_MAX = 5;
    PageInfo[] pageInfos;

    /// <summary>
    /// Page shown before the latest swipe; PageTween compares it with curPageIndex to decide
    /// whether to swap two dots or restyle them all.
    /// </summary>
    int prePageIndex;
    int curPageIndex;

    /// <summary>
    /// Sprite names for the stage background: unlocked, the currently selected mission, and locked.
    /// </summary>
    const string unlockedSp = "career";
    const string currentSp = "careerspecial";
    const string lockedSp = "careergery";

    Transform stages;
    UIAnchor anchor;
    Vector2 lastPos;

    CommonTopPage commonTopPage;

    int preMissionIndex;

    public CareerPage()
        : base(UIType.Normal, UIMode.HideOther, UILife.UnGlobal, UILayer.LAYER2)
    {
        prefabName = "UI/careerpanel";
    }

    public override void Awake()
    {
        base.Awake();

        commonTopPage = GetPageInstance<CommonTopPage>();

        InitStage();

        // Runs once, when the page is created, so the first opening starts on the highest unlocked
        // mission.
        TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevel = TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevelMax;

    }

    public override void Active()
    {
        base.Active();

        // Clamps the selected mission. While stages remain beyond the unlocked maximum, the
        // selection may not pass it; otherwise the last mission is chosen (for example, with 45
        // missions parsed it becomes 44).
        if (TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevelMax < TUSingleton<MissionParse>.Singleton.mMissionParseInfo.Count)
        {
            if (TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevel > TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevelMax)
            {
                TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevel = TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevelMax;
            }
        }
        else
        {
            TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevel = TUSingleton<MissionParse>.Singleton.mMissionParseInfo.Count - 1;
        }

        TUSingleton<GarageControllor>.Singleton.ChangeMotoCenter(true, false);

        commonTopPage.HideSetBackMoreGameBtn(true);
        commonTopPage.FreshPageName("CAREER");
        commonTopPage.FreshMoney();
        // Opens on the page holding the selected mission: level 20 gives 20 / 9 = page 2. Setting
        // both indices equal makes PageTween restyle every dot.
        prePageIndex = curPageIndex = TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevel / 9;
        PageTween();
        Check();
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

    void InitStage()
    {
        stages = transformCached.FindChild("career/career");
        anchor = stages.GetComponent<UIAnchor>();

        pageInfos = new PageInfo[PAGE_MAX];
        for (int i = 0; i < PAGE_MAX; i++)
        {
            pageInfos[i] = new PageInfo();
            // Pages are named career0 to career4, while their indicator dots are numbered 1 to 5.
            pageInfos[i].page = stages.FindChild(string.Format("career{0}", i)).gameObject;
            pageInfos[i].pagePoint = transformCached.FindChild(string.Format("career/page/{0}", i + 1)).GetComponent<UISprite>();

            MonoUtility.AddComponent<UIEventListener>(pageInfos[i].page);
            // The page background receives press events so a swipe anywhere on it can turn the
            // page.
            UIEventListener.Get(pageInfos[i].page).onPress = FreshPage;

            int stageChildCountPer = pageInfos[i].page.transform.childCount;
            for (int j = 0; j < stageChildCountPer; j++)
            {
                // Children are looked up as career_0, career_1 and so on, so they need consecutive
                // names from zero up to the child count.
                Transform childTsf = pageInfos[i].page.transform.FindChild(string.Format("career_{0}", j));

                StageInfo stageInfo = new StageInfo();
                stageInfo.go = childTsf.gameObject;
                MonoUtility.AddBoxCollider(childTsf.gameObject);

                stageInfo.state = stageInfo.go.transform.FindChild("career_bg").GetComponent<UISprite>();
                stageInfo.weather = stageInfo.go.transform.FindChild("career_tianqi_bg").GetComponent<UISprite>();
                stageInfo.level = stageInfo.go.transform.FindChild("career_txt").GetComponent<UILabel>();

                for (int starIndex = 0; starIndex < stageInfo.stars.Length; starIndex++)
                {
                    string starBgName = string.Format("career_star_bg{0}", starIndex + 1);
                    stageInfo.stars[starIndex] = stageInfo.go.transform.FindChild(starBgName).GetComponent<UISprite>();
                }

                stageInfos.Add(stageInfo);
            }
        }
    }

    void FreshStage()
    {
        for (int i = 0; i < stageInfos.Count; i++)
        {
            // Stages also forward presses to FreshPage, so a swipe that starts on a stage button
            // still turns the page.
            UIEventListener.Get(stageInfos[i].go).onPress = FreshPage;

            // Stages up to and including userMissionLevelMax get the click handler; locked ones
            // only change sprite.
            if (i <= TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevelMax)
            {
                UIEventListener.Get(stageInfos[i].go).onClick = ButtonOnClick;
                stageInfos[i].state.spriteName = unlockedSp;
            }
            else
            {
                stageInfos[i].state.spriteName = lockedSp;
            }

            // The current mission's sprite overrides the unlocked or locked style set above.
            if (i == TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevel)
            {
                stageInfos[i].state.spriteName = currentSp;
            }

            stageInfos[i].level.text = string.Format("level.{0}", i + 1);
            stageInfos[i].weather.spriteName = TUSingleton<MissionParse>.Singleton.GetMissionWeather(i).icon;

            // Lights the first starCount stars: a rating of 2 gives two "icon_starb2" sprites and
            // one grey sprite.
            int starCount = TUSingleton<MissionParse>.Singleton.GetMissionStarLevelByMissionIndex(i);

            for (int starsIndex = 0; starsIndex < stageInfos[i].stars.Length; starsIndex++)
            {
                if (starsIndex < starCount)
                {
                    stageInfos[i].stars[starsIndex].spriteName = "icon_starb2";
                }
                else
                {
                    stageInfos[i].stars[starsIndex].spriteName = "icon_stargrey";
                }
            }
        }
    }

    void ButtonOnClick(GameObject go)
    {
        int slot = 0;

        string[] strs = go.name.Split('_');
        // The slot comes from the object name: "career_4" splits to "4", so on page 2 the mission
        // becomes 2 * 9 + 4 = 22.
        slot = Mathf.CeilToInt(float.Parse(strs[1]));

        TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevel = curPageIndex * 9 + slot;

        StageBtnCallback();
    }

    void FreshPage(GameObject go, bool state)
    {
        prePageIndex = curPageIndex;

        Vector2 dir = Vector2.zero;
        if (state)
        {
            // A press only records where the touch started; dir stays zero, so the page cannot
            // change until release.
            lastPos = UICamera.lastTouchPosition;
        }
        else
        {
            dir = UICamera.lastTouchPosition - lastPos;
        }

        // A swipe must cover more than 5% of the screen resolution's width to count.
        float slideDistance = Screen.currentResolution.width * 0.05f;

        // Dragging right goes back a page and dragging left goes forward, clamped to
        // 0..PAGE_MAX-1.
        if (dir.x > slideDistance)
        {
            if (curPageIndex > 0)
            {
                curPageIndex--;
            }
        }
        else if (dir.x < -slideDistance)
        {
            if (curPageIndex < PAGE_MAX - 1)
            {
                curPageIndex++;
            }
        }

        if (!state)
        {
            PageTween();
        }
    }

    void PageTween()
    {
        // Each page is one step of relative offset, so page 3 tweens the anchor to (-3, 0) over
        // half a second.
        Vector2 to = -Vector2.right * curPageIndex;
        DOTween.To(() => { return anchor.relativeOffset; }, x => { anchor.relativeOffset = x; }, to, 0.5f).SetEase(Ease.OutQuad);

        // After a swipe only the old and new dots change; otherwise every dot is set so that
        // exactly one is highlighted.
        if (curPageIndex != prePageIndex)
        {
            pageInfos[curPageIndex].pagePoint.spriteName = "icon_tip1";
            pageInfos[prePageIndex].pagePoint.spriteName = "icon_tip";
        }
        else
        {
            for (int i = 0; i < pageInfos.Length; i++)
            {
                if (i == curPageIndex)
                {
                    pageInfos[i].pagePoint.spriteName = "icon_tip1";
                }
                else
                {
                    pageInfos[i].pagePoint.spriteName = "icon_tip";
                }
            }
        }
    }

    void Check()
    {
        if (!TUSingleton<MissionParse>.Singleton.GetCurrentMissionDirection())
        {
            // gameWay follows the direction flag of the current mission, so Check has to run after
            // userMissionLevel changes.
            TUGlobalSingleton<GameGlobalData>.Singleton.gameWay = "ONE WAY";
        }
        else
        {
            TUGlobalSingleton<GameGlobalData>.Singleton.gameWay = "TWO WAY";
        }

        FreshStage();
    }

    void StageBtnCallback()
    {
        // Check runs before MissionPage opens, so gameWay and the stage styles match the mission
        // just chosen.
        Check();
        ShowPage<MissionPage>();
        TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button", false, 1, 1);
    }
}
