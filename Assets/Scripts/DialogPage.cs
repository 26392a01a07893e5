/*
 * Level-up popup in two steps that share one OK button. Active shows the bonus cash and coin. The
 * first OK grants them and switches to the unlock tip, and the next OK closes the page. The text
 * comes from UserInfoParse.Tip, a comma-separated string whose first part is the bonus title and
 * whose optional second part is a '#'-separated unlock description.
 */
using wh;
using UnityEngine;
using jalriNor.Legion.Routers.Common;
using jalriNor.Cs;

public class DialogPage : TTUIPage
{
    public DialogPage()
        : base(UIType.PopUp, UIMode.NeedBack, UILife.UnGlobal, UILayer.LAYER2)
    {
        this.prefabName = "UI/tanchuang";
    }

    public override void Awake()
    {
        base.Awake();
        InitTip();

        okBtn = transformCached.FindChild("tanchuang/tanchuang_bg/tanchuang_ok").gameObject.AddButton();

        EventDelegate.Set(okBtn.onClick, () =>
        {
            // isBonusBtn is true only for the first press after Active, because FreshTip below
            // moves the page to its unlock step.
            if (isBonusBtn)
            {
                TUSingleton<UICommon>.Singleton.BuyCash(TUSingleton<UserInfoParse>.Singleton.BonusCash);
                TUSingleton<UICommon>.Singleton.BuyCoin(TUSingleton<UserInfoParse>.Singleton.BonusCoin);
                commonTopPage.FreshMoney();
                isBonusBtn = false;
                FreshTip();
            }
            else
            {
                // After a successful run the rate prompt is shown once; the rate flag in
                // GameContext stops it on later closes.
                if (TUSingleton<GameControllor>.Singleton.gameResultState == GameResultState.Successful && !jalriNor.Cs.Singleton<GameContext>.Instance.rate)
                {
                    TTUIPage.ShowPage<RatePage>();
                    jalriNor.Cs.Singleton<GameContext>.Instance.rate = true;
                }
                TTUIPage.ClosePage(this);
            }
        });
    }

    public override void Active()
    {
        base.Active();
        commonTopPage = TTUIPage.GetPageInstance<CommonTopPage>();
        // Reset on every activation, so each showing starts at the bonus step.
        isBonusBtn = true;
        FreshTip();
    }

    #region Bonus
    private void InitBonus()
    {
        levelUpBonusTsf = transformCached.FindChild("tanchuang/tanchuang/shengji");
        cashText = levelUpBonusTsf.FindChild("cash_txt").GetComponent<UILabel>();
        coinText = levelUpBonusTsf.FindChild("gold_txt").GetComponent<UILabel>();
    }

    #endregion

    #region Tip
    private void InitTip()
    {
        tipTitleText = transformCached.FindChild("tanchuang/tanchuang/tipTitle_txt").GetComponent<UILabel>();

        InitBonus();
        InitUnlockMode();
        InitUnlockMoto();
    }

    private void InitUnlockMode()
    {
        modeTsf = transformCached.FindChild("tanchuang/tanchuang/mode");
        modeIocn = modeTsf.FindChild("icon").GetComponent<UISprite>();
    }


    private void InitUnlockMoto()
    {
        motoTsf = transformCached.FindChild("tanchuang/tanchuang/moto");
        motoIcon = motoTsf.FindChild("icon").GetComponent<UISprite>();
        motoName = motoTsf.FindChild("name").GetComponent<UILabel>();
    }

    private void FreshTip()
    {
        // For example "Title,Unlock#MOTO#icon#Name" gives tips[0] = "Title" and tips[1] =
        // "Unlock#MOTO#icon#Name".
        string[] tips = TUSingleton<UserInfoParse>.Singleton.Tip.Split(',');
        if (isBonusBtn)
        {
            tipTitleText.text = tips[0];
            cashText.text = TUSingleton<UserInfoParse>.Singleton.BonusCash.ToString();
            coinText.text = TUSingleton<UserInfoParse>.Singleton.BonusCoin.ToString();
            levelUpBonusTsf.gameObject.SetActiveRecursively(true);
            modeTsf.gameObject.SetActiveRecursively(false);
            motoTsf.gameObject.SetActiveRecursively(false);
        }
        else
        {
            // With no second part there is nothing to unlock, so the page closes right after the
            // bonus is granted.
            if (tips.Length == 1)
            {
                TTUIPage.ClosePage(this);
            }
            else
            {
                // The parts are title, kind, sprite and, for MOTO only, a name. A kind other than
                // MOTO or MODE changes only the title, and both groups stay hidden from the bonus
                // step.
                var tip_parts = tips[1].Split('#');
                levelUpBonusTsf.gameObject.SetActiveRecursively(false);
                tipTitleText.text = tip_parts[0];
                if (tip_parts[1].Equals("MOTO"))
                {
                    motoIcon.spriteName = tip_parts[2];
                    motoName.text = tip_parts[3];
                    modeTsf.gameObject.SetActiveRecursively(false);
                    motoTsf.gameObject.SetActiveRecursively(true);
                }
                else if (tip_parts[1].Equals("MODE"))
                {
                    modeIocn.spriteName = tip_parts[2];
                    modeTsf.gameObject.SetActiveRecursively(true);
                    motoTsf.gameObject.SetActiveRecursively(false);
                }
            }
        }
    }

    #endregion

    private UnityEngine.Transform levelUpBonusTsf;
    private UILabel cashText;
    private UILabel coinText;

    private UnityEngine.Transform modeTsf;
    private UISprite modeIocn;

    private UnityEngine.Transform motoTsf;
    private UISprite motoIcon;
    private UILabel motoName;

    private UILabel tipTitleText;
    private UIButton okBtn;

    private CommonTopPage commonTopPage;

    private bool isBonusBtn = true;


}
