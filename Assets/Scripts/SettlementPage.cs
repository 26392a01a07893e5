/*
 * Runs the end-of-race results screen: it shows success or failure, counts up the score lines and
 * reward, grants the reward, then enables the buttons. On the first Active, numbered effect items
 * play in a chain, each started from the previous one's Finished callback. On success the order is
 * 1, 2, star items 3 to 5, an optional 6 for a new record, 7, then 8; a failed run goes from 1
 * straight to 8. Item 8's callback picks a follow-up page or ads. The runOnce flag limits the
 * reward grant and this chain to that first activation, so later activations only refresh the
 * result header.
 */
using System.Collections;
using UnityEngine;
using wh;
using wh.Utility;
using galmetra.SDK;
using jalriNor.Cs;

public class SettlementPage : TTUIPage
{
    #region Codes

    /// <summary>
    /// Coin price of the double-reward purchase, checked against userCoin and spent in the
    /// doubleRewardBtn handler.
    /// </summary>
    const int DOUBLE_COIN = 5;
    GameObject gameResult;
    GameObject completeResult;
    GameObject failedResult;
    UILabel timeLeftText;
    TweenCount timeLeftScoreText;
    UILabel highSpeedText;
    TweenCount highSpeedScoreText;
    UILabel overtakeText;
    TweenCount overtakeScoreText;
    TweenCount totalScoreText;
    UISprite rewardIconSp;
    TweenCount rewardText;
    UIButton upgradeBtn;
    UIButton replayBtn;
    UIButton nextMissionBtn;
    UIButton doubleRewardBtn;
    AudioSource settlementAudio;
    AudioSource starAudio;
    /// <summary>
    /// Stays true until the first Active has done its one-time work; FreshGameResult also reads it,
    /// so it must still be true during that first call.
    /// </summary>
    bool runOnce = true;
    /// <summary>
    /// Null until GameResultFinish assigns it from ShowPage, which is why Active checks it.
    /// AllFinish runs only after GameResultFinish and uses it without a check.
    /// </summary>
    CommonTopPage commonTopPage;
	
    public SettlementPage()
        : base(UIType.Normal, UIMode.HideOther, UILife.UnGlobal, UILayer.LAYER1)
    {
        prefabName = "UI/jiesuanpanel";
    }

    public override void Awake()
    {
        base.Awake();

        InitGameResult();
        InitScoreInfo();
        InitGameBonus();
        // Two separate sources: settlementAudio carries the win or lose sound, and starAudio
        // carries the per-star sound from PlayStarSound.
        settlementAudio = gameObjectCached.AddComponent<AudioSource>();
        starAudio = gameObjectCached.AddComponent<AudioSource>();

        Transform downPageTsf = transformCached.FindChild("jiesuan_down_page");
        Transform rewardTsf = transformCached.FindChild("jiesuan_reward");
        upgradeBtn = downPageTsf.FindChild("jiesuan_upgrade_button").gameObject.AddButton();
        replayBtn = downPageTsf.FindChild("jiesuan_replay_button").gameObject.AddButton();
        nextMissionBtn = downPageTsf.FindChild("jiesuan_next_button").gameObject.AddButton();
        doubleRewardBtn = rewardTsf.FindChild("jiesuan_double").gameObject.AddButton();


        EventDelegate.Set(replayBtn.onClick, delegate()
        {
            TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio , "fx_button");
            ReplayBtnCallback();
        });
        // Setting tutorialFailed here also stops AllFinish from opening the TutorialPage after
        // later failures, because that branch needs the flag to be false.
        EventDelegate.Set(upgradeBtn.onClick, delegate()
        {
			if(!TUGlobalSingleton<GameGlobalData>.Singleton.tutorialFailed){
				TUGlobalSingleton<GameGlobalData>.Singleton.tutorialFailed=true;
			}
            TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button");
            TUSingleton<UICommon>.Singleton.HomeBtnCallback(1);
        });
        EventDelegate.Set(nextMissionBtn.onClick, delegate()
        {
            TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button");
            TUSingleton<UICommon>.Singleton.HomeBtnCallback(2);
        });
        EventDelegate.Set(doubleRewardBtn.onClick, delegate()
        {
            // The button is hidden before the coin check, so a tap with fewer than DOUBLE_COIN
            // coins also hides it while opening the shop.
            doubleRewardBtn.gameObject.SetActiveRecursively(false);
            if (TUGlobalSingleton<GameGlobalData>.Singleton.userCoin >= DOUBLE_COIN)
            {
                TUSingleton<UICommon>.Singleton.SpendCoin("Double Reward", DOUBLE_COIN);
                // Grants the rounded reward a second time in its own currency, which doubles the
                // total. For example, totalCash 120.3 grants 121 here, and the label counts to 242.
                if (rewardIconSp.spriteName == "icon_gold")
                    TUSingleton<UICommon>.Singleton.BuyCoin(Mathf.CeilToInt(TUSingleton<GameControllor>.Singleton.totalCash));
                else
                    TUSingleton<UICommon>.Singleton.BuyCash(Mathf.CeilToInt(TUSingleton<GameControllor>.Singleton.totalCash));
                commonTopPage.FreshMoney();
                // The label target becomes twice the rounded reward, matching the first grant plus
                // the one just made.
                rewardText.to = Mathf.CeilToInt(TUSingleton<GameControllor>.Singleton.totalCash) * 2;
                rewardText.PlayForward();
            }
            else
            {
                TUSingleton<UICommon>.Singleton.ShowShopPage(false);
            }
        });

    }

    /// <summary>
    /// Only a successful career run lowers userMissionLevel by one before UICommon's replay; failed
    /// runs and other modes replay with the level unchanged.
    /// </summary>
    void ReplayBtnCallback()
    {
        if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("CAREER") && TUSingleton<GameControllor>.Singleton.gameResultState == GameResultState.Successful)
        {
            TUGlobalSingleton<GameGlobalData>.Singleton.userMissionLevel--;
        }
        TUSingleton<UICommon>.Singleton.RePlayBtnCallback();
    }

    /// <summary>
    /// FreshGameResult runs on every activation. The block below runs once and disables the four
    /// buttons, which stay unusable until the chain reaches AllFinish.
    /// </summary>
    public override void Active()
    {
        base.Active();

        FreshGameResult();
        if(commonTopPage != null)
        {
            commonTopPage.HideSetBackMoreGameBtn();
            commonTopPage.FreshPageName(string.Empty);
        }
        if (runOnce)
        {
            effectItem.Finished(1, GameResultFinish);
            effectItem.Play(1);
            FreshScoreInfo();
            // The reward is granted here, as the page first activates, not when the animation
            // ends.
            FreshGameBonus();
            PlaySound();
            upgradeBtn.enabled = false;
            replayBtn.enabled = false;
            nextMissionBtn.enabled = false;
            doubleRewardBtn.enabled = false;
            // Visibility is decided now, while clickability waits until DoubleRewardEnable runs in
            // AllFinish.
            DoubleRewardVisiable();
            ReplayVisiable();
            runOnce = false;
        }
    }

    /// <summary>
    /// Leaving the page hides both the ads and the feature view that ShowAds may have opened.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        TUGlobalSingleton<galmetra.SDK.SDKConnect>.Singleton.HideAds();
        TUGlobalSingleton<galmetra.SDK.SDKConnect>.Singleton.HideFeatureview();
    }

    void PlaySound()
    {
        if (TUSingleton<GameControllor>.Singleton.gameResultState == GameResultState.Successful)
        {
            TUSingleton<AudioManager>.Singleton.PlaySound(settlementAudio, "fx_stage_win");
        }
        else
        {
            TUSingleton<AudioManager>.Singleton.PlaySound(settlementAudio, "fx_stage_lose");
        }
    }

    #region UI & Logic

    /// <summary>
    /// On success the whole jiesuan_result group is hidden before item 2 plays; on failure it stays
    /// up and the chain skips to AllFinish.
    /// </summary>
    void GameResultFinish()
    {
        commonTopPage = ShowPage<CommonTopPage>();
        commonTopPage.HideSetBackMoreGameBtn();
        commonTopPage.FreshPageName(string.Empty);
        if (TUSingleton<GameControllor>.Singleton.gameResultState == GameResultState.Successful)
        {
            gameResult.SetActiveRecursively(false);
            effectItem.Finished(2, GameScoreFinish);
            effectItem.Play(2);
        }
        else
        {
            AllFinish();
        }
    }

    /// <summary>
    /// Plays one star item per earned star (items 3, 4 and 5 for one to three stars) and waits on
    /// the last one played. For example, starNum 2 plays items 3 and 4 and continues when item 4
    /// ends, and starNum 0 goes straight to StarFinish. Values above 3 behave like 3.
    /// </summary>
    void GameScoreFinish()
    {
		// The star sounds run as a coroutine on TTUIRoot, apart from the effect items' timing.
		TTUIRoot.Instance.StartCoroutine (PlayStarSound(TUSingleton<GameControllor>.Singleton.starNum,0.75f));
        if (TUSingleton<GameControllor>.Singleton.starNum > 0)
        {
            effectItem.Play(3);
        }
        if (TUSingleton<GameControllor>.Singleton.starNum > 1)
        {
            effectItem.Play(4);
        }
        if (TUSingleton<GameControllor>.Singleton.starNum > 2)
        {
            effectItem.Play(5);
        }
        if (TUSingleton<GameControllor>.Singleton.starNum > 2)
        {
            effectItem.Finished(5, StarFinish);
        }
        else if (TUSingleton<GameControllor>.Singleton.starNum > 1)
        {
            effectItem.Finished(4, StarFinish);
        }
        else if (TUSingleton<GameControllor>.Singleton.starNum > 0)
        {
            effectItem.Finished(3, StarFinish);
        }
        else
        {
            StarFinish();
        }
    }
	
	/// <summary>
	/// Plays the star sound count times, delay seconds apart, starting at once: count 3 with 0.75
	/// gives sounds at 0, 0.75 and 1.5 seconds. A count of zero or less plays nothing.
	/// </summary>
	IEnumerator PlayStarSound(int count,float delay){
		int i=0;
		while(i<count){
			TUSingleton<AudioManager>.Singleton.PlaySound(starAudio, "fx_star");
			yield return new WaitForSeconds(delay);
			i++;
		}
	}

    void StarFinish()
    {
        // Item 6 plays only for a new record; otherwise the chain goes straight to item 7 through
        // TotalFinish.
        if (TUSingleton<GameControllor>.Singleton.isNewRecord)
        {
            effectItem.Finished(6, TotalFinish);
            effectItem.Play(6);
        }
        else
        {
            TotalFinish();
        }
    }

    void TotalFinish()
    {
        effectItem.Finished(7, AllFinish);
        effectItem.Play(7);
    }

    void AllFinish()
    {
        // The TutorialPage instance is fetched before item 8 plays and reused in the callback to
        // set failedUpgradeActive.
        TutorialPage page = GetPageInstance<TutorialPage>();
        effectItem.Finished(8, delegate()
        {
            // Exactly one follow-up is chosen, in this order. A non-empty tip opens the DialogPage
            // and tries ads. A successful run while rate is false opens the RatePage and sets
            // rate. A failure while tutorialFailed is false opens the TutorialPage. Otherwise ads
            // are tried.
            if (!string.IsNullOrEmpty(TUSingleton<UserInfoParse>.Singleton.Tip))
            {
                ShowPage<DialogPage>();
                ShowAds();
            }
            else if (TUSingleton<GameControllor>.Singleton.gameResultState == GameResultState.Successful && !Singleton<GameContext>.Instance.rate)
            {
                ShowPage<RatePage>();
                Singleton<GameContext>.Instance.rate = true;
            }
            else if (TUSingleton<GameControllor>.Singleton.gameResultState != GameResultState.Successful && !TUGlobalSingleton<GameGlobalData>.Singleton.tutorialFailed)
            {
                ShowPage<TutorialPage>();
                page.failedUpgradeActive = true;
            }
            else
            {
                ShowAds();
            }
            // Refreshes money after the grant made earlier in FreshGameBonus, then enables the
            // buttons.
            commonTopPage.FreshMoney();
            upgradeBtn.enabled = true;
            replayBtn.enabled = true;
            nextMissionBtn.enabled = true;
            DoubleRewardEnable();
        });
        effectItem.Play(8);
    }

    /// <summary>
    /// Shows or hides the children of the jiesuan_double object inside the double-reward button.
    /// Career mode always shows them; other modes show them only when the star bonus for the
    /// rounded-up totalScore has num above zero.
    /// </summary>
    void DoubleRewardVisiable()
    {
		
        MissionParse.BonusData data = TUSingleton<MissionParse>.Singleton.GetMissionStarBounusByScore(Mathf.CeilToInt(TUSingleton<GameControllor>.Singleton.totalScore));
        Transform tranD = doubleRewardBtn.transform.FindChild("jiesuan_double");
        if (data.num <= 0 && !TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("CAREER"))
        {
            for (int i = 0; i < tranD.childCount; i++)
            {		
                tranD.GetChild(i).gameObject.SetActiveRecursively(false);
            }
        }
        else
        {
            for (int i = 0; i < tranD.childCount; i++)
            {
                tranD.GetChild(i).gameObject.SetActiveRecursively(true);
            }
        }
    }

    void ReplayVisiable()
    {
        bool isCareer = TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("CAREER");
        replayBtn.gameObject.SetActiveRecursively(isCareer);
    }

    /// <summary>
    /// Uses the same rule as DoubleRewardVisiable for clickability: always in career mode,
    /// otherwise only when the bonus num is above zero.
    /// </summary>
    void DoubleRewardEnable()
    {
        if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("CAREER"))
        {
            doubleRewardBtn.enabled = true;
        }
        else
        {
            MissionParse.BonusData data = TUSingleton<MissionParse>.Singleton.GetMissionStarBounusByScore(Mathf.CeilToInt(TUSingleton<GameControllor>.Singleton.totalScore));
            if (data.num > 0)
            {
                doubleRewardBtn.enabled = true;
            }
            else
            {
                doubleRewardBtn.enabled = false;
            }
        }
    }

    /// <summary>
    /// Ads and the feature view appear only once GameContext.rate is true, which this file sets
    /// when it shows the RatePage.
    /// </summary>
    void ShowAds()
    {
        if (Singleton<GameContext>.Instance.rate)
        {
            TUGlobalSingleton<galmetra.SDK.SDKConnect>.Singleton.ShowAds();
            TUGlobalSingleton<galmetra.SDK.SDKConnect>.Singleton.ShowFeatureviewRect(1);
        }
    }

    #endregion

    #region Score

    void InitScoreInfo()
    {
        timeLeftText = transformCached.FindChild("jiesuan_reward/jiesuan_time/jiesuan_score_txt").GetComponent<UILabel>();
        timeLeftScoreText = transformCached.FindChild("jiesuan_reward/jiesuan_time/jiesuan_score_num").GetComponent<TweenCount>();
        highSpeedText = transformCached.FindChild("jiesuan_reward/jiesuan_speed/jiesuan_score_txt").GetComponent<UILabel>();
        highSpeedScoreText = transformCached.FindChild("jiesuan_reward/jiesuan_speed/jiesuan_score_num").GetComponent<TweenCount>();
        overtakeText = transformCached.FindChild("jiesuan_reward/jiesuan_overtake/jiesuan_score_txt").GetComponent<UILabel>();
        overtakeScoreText = transformCached.FindChild("jiesuan_reward/jiesuan_overtake/jiesuan_score_num").GetComponent<TweenCount>();
        totalScoreText = transformCached.FindChild("jiesuan_reward/jiesuan_score/jiesuan_score_num").GetComponent<TweenCount>();
    }

    void FreshScoreInfo()
    {
        // A negative remaining time is clamped to zero before it is shown.
        float surplusTime = TUSingleton<SmartTimer>.Singleton.SurplusTime(SmartTimer.TimerName.GameMonitor);
        if (surplusTime < 0)
        {
            surplusTime = 0;
        }
        if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("CAREER"))
        {
            // {0:N1} keeps one decimal, so 12.34 seconds reads LEFT TIME: 12.3.
            timeLeftText.text = string.Format("LEFT TIME: {0:N1}", surplusTime);
            timeLeftScoreText.to = Mathf.CeilToInt(TUSingleton<GameControllor>.Singleton.timeLeftScore);
        }
        else
        {
            // Outside career mode the line shows elapsed race time and its score instead of time
            // left.
            timeLeftText.text = string.Format("RACE TIME: {0:N1}", TUSingleton<MotorManager>.Singleton.userMotor.motor.runedTime);
            timeLeftScoreText.to = Mathf.CeilToInt(TUSingleton<GameControllor>.Singleton.elapsedTimeScore);
        }
        // Speed is rounded up for display, e.g. 87.2 shows 88.
        highSpeedText.text = string.Format("HIGH SPEED: {0}", Mathf.CeilToInt(TUSingleton<MotorManager>.Singleton.userMotor.motor.curHighSpeed));
        highSpeedScoreText.to = Mathf.CeilToInt(TUSingleton<GameControllor>.Singleton.highSpeedScore);
        overtakeText.text = string.Format("OVERTAKE: {0}", TUSingleton<MotorManager>.Singleton.userMotor.monitor.overtakeNum);
        overtakeScoreText.to = Mathf.CeilToInt(TUSingleton<GameControllor>.Singleton.overtakeScore);
        totalScoreText.to = Mathf.CeilToInt(TUSingleton<GameControllor>.Singleton.totalScore);
    }

    #endregion

    #region Bonus

    void InitGameBonus()
    {
        rewardIconSp = transformCached.FindChild("jiesuan_reward/jiesuan_reward_cash/jiesuan_cash_pic").GetComponent<UISprite>();
        rewardText = transformCached.FindChild("jiesuan_reward/jiesuan_reward_cash/jiesuan_cash_num").GetComponent<TweenCount>();
    }

    /// <summary>
    /// The reward is totalCash rounded up, e.g. 120.3 becomes 121, and the label counts from 0.
    /// Career mode always pays cash. Other modes pay in the currency of the star bonus for the
    /// rounded-up totalScore, and any other currency shows the cash icon and grants 0.
    /// </summary>
    void FreshGameBonus()
    {
        int cash = Mathf.CeilToInt(TUSingleton<GameControllor>.Singleton.totalCash);
        rewardText.from = 0;
        if (TUGlobalSingleton<GameGlobalData>.Singleton.gameMode.Equals("CAREER"))
        {
            rewardText.to = cash;
            rewardIconSp.spriteName = "icon_cash";
            TUSingleton<UICommon>.Singleton.BuyCash(cash);
        }
        else
        {
            MissionParse.BonusData data = TUSingleton<MissionParse>.Singleton.GetMissionStarBounusByScore(Mathf.CeilToInt(TUSingleton<GameControllor>.Singleton.totalScore));
            rewardText.to = cash;
            if (data.currency.Equals("gold"))
            {
                rewardIconSp.spriteName = "icon_gold";
                TUSingleton<UICommon>.Singleton.BuyCoin(cash);
            }
            else if (data.currency.Equals("cash"))
            {
                rewardIconSp.spriteName = "icon_cash";
                TUSingleton<UICommon>.Singleton.BuyCash(cash);
            }
            else
            {
                rewardIconSp.spriteName = "icon_cash";
                TUSingleton<UICommon>.Singleton.BuyCash(0);
            }
        }
    }

    #endregion

    #region InitOrFresh

    void InitGameResult()
    {
        gameResult = transformCached.FindChild("jiesuan_result").gameObject;
        completeResult = gameResult.transform.FindChild("jiesuan_complete").gameObject;
        failedResult = gameResult.transform.FindChild("jiesuan_failed").gameObject;
    }

    /// <summary>
    /// The complete header shows only on the first activation of a successful run and is hidden on
    /// later ones. The failed header and the upgrade button show whenever the run did not succeed.
    /// </summary>
    void FreshGameResult()
    {
        bool isSuccessful = (TUSingleton<GameControllor>.Singleton.gameResultState == GameResultState.Successful);
        if(runOnce){
		    completeResult.SetActiveRecursively(isSuccessful);
        }else{
            completeResult.SetActiveRecursively(false);
        }
        failedResult.SetActiveRecursively(!isSuccessful);
        upgradeBtn.gameObject.SetActiveRecursively(!isSuccessful);
    }

    #endregion

    #endregion
}
