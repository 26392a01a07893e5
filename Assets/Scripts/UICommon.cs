/*
 * Collects shared UI actions that pages call through one singleton: scene changes, currency
 * spending and buying with sounds and stat counters, opening the shop, upgrade and bottom pages,
 * and moving the selected motorbike index through motorInfo. The spend methods subtract with no
 * balance check, so callers check the balance first, as UpgradePage.PurchaseCallback does.
 */
using UnityEngine;

public class UICommon : TUSingleton<UICommon> 
{
    public void HomeBtnCallback(int mainPage)
    {
        TUGlobalSingleton<GameGlobalData>.Singleton.garageScene = mainPage;
        TUGlobalSingleton<GameSceneManager>.Singleton.EnterScene(GameSceneManager.SceneType.Main);
    }

    public void RePlayBtnCallback()
    {
        TUGlobalSingleton<GameSceneManager>.Singleton.EnterScene(GameSceneManager.SceneType.Playing);
    }

    /// <summary>
    /// Subtracts the amount from the cash balance, adds it to the consumed total and logs it under
    /// the given type.
    /// </summary>
    public void SpendCash(string type, int cash)
    {
        TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_money_out", false, 1, 1);
        TUGlobalSingleton<GameGlobalData>.Singleton.userCash -= cash;
        jalriNor.Cs.Singleton<GameContext>.Instance.consume_cash += cash;
        jalriNor.Cs.Singleton<FlurryLogger>.Instance.Cash_Consume(type, cash);
    }

    /// <summary>
    /// Only cash purchases add to the daily counter; BuyCoin changes nothing but the balance.
    /// </summary>
    public void BuyCash(int cash)
    {
        TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_moneyin", false, 1, 1);
        TUGlobalSingleton<GameGlobalData>.Singleton.userCash += cash;
        jalriNor.Cs.Singleton<GameContext>.Instance.get_cash_today += cash;
    }

    public void SpendCoin(string type, int coin)
    {
        TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_money_out", false, 1, 1);
        TUGlobalSingleton<GameGlobalData>.Singleton.userCoin -= coin;
        jalriNor.Cs.Singleton<GameContext>.Instance.consume_coin += coin;
        jalriNor.Cs.Singleton<FlurryLogger>.Instance.Coin_Consume(type, coin);
    }

    public void BuyCoin(int coin)
    {
        TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_moneyin", false, 1f, 1);
        TUGlobalSingleton<GameGlobalData>.Singleton.userCoin += coin;
    }

    /// <summary>
    /// Sets the static flag before ShowPage, because ShopPage.Active reads it to choose the tab.
    /// </summary>
    public void ShowShopPage(bool isCash)
    {
        ShopPage.isCash = isCash;
        TTUIPage.ShowPage<ShopPage>();
    }

    public void AudioMute()
    {
        TUSingleton<AudioManager>.Singleton.MuteAudio();
    }

    /// <summary>
    /// When isAll is set, moves one step and stops at the ends. Otherwise it jumps to the nearest
    /// owned bike in the chosen direction and leaves the index unchanged if there is none. For
    /// example, with index 2 and only bikes 0 and 5 owned, right gives 5 and left gives 0. The
    /// motor is reloaded and the sound plays even when the index does not change.
    /// </summary>
    public void MotoArrowChange(bool isAll, bool isRight)
    {
        //向右
        if(isRight)
        {
            if (isAll)
            {
                if (TUGlobalSingleton<GameGlobalData>.Singleton.userMotoIndex < TUSingleton<MotorParse>.Singleton.motorInfo.Count - 1)
                {
                    TUGlobalSingleton<GameGlobalData>.Singleton.userMotoIndex += 1;
                }
            }
            else
            {
                int currIndex = TUGlobalSingleton<GameGlobalData>.Singleton.userMotoIndex + 1;
                for(int i = currIndex; i < TUSingleton<MotorParse>.Singleton.motorInfo.Count; i++)
                {
                    if(TUSingleton<MotorParse>.Singleton.motorInfo[i].got)
                    {
                        TUGlobalSingleton<GameGlobalData>.Singleton.userMotoIndex = i;
                        break;
                    }
                }
            }            
        }
        else
        {
            if (isAll)
            {
                if (TUGlobalSingleton<GameGlobalData>.Singleton.userMotoIndex > 0)
                {
                    TUGlobalSingleton<GameGlobalData>.Singleton.userMotoIndex -= 1;
                }
            }
            else
            {
                int currIndex = TUGlobalSingleton<GameGlobalData>.Singleton.userMotoIndex - 1;
                for (int i = currIndex; i >= 0; i--)
                {
                    if (TUSingleton<MotorParse>.Singleton.motorInfo[i].got)
                    {
                        TUGlobalSingleton<GameGlobalData>.Singleton.userMotoIndex = i;
                        break;
                    }
                }
            }            
        }
        TUSingleton<GarageControllor>.Singleton.LoadMotor();
        TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button", false, 1, 1);
    }

    /// <summary>
    /// Scans from the last entry down, so it picks the highest owned index; if no bike is owned,
    /// the index is left as it was.
    /// </summary>
    public void SetCurrentMotoToBest()
    {
        for(int i = TUSingleton<MotorParse>.Singleton.motorInfo.Count - 1; i >= 0; i--)
        {
            if(TUSingleton<MotorParse>.Singleton.motorInfo[i].got)
            {
                TUGlobalSingleton<GameGlobalData>.Singleton.userMotoIndex = i;
                break;
            }
        }
    }

    public void ShowUpgradePage(bool res)
    {
        TTUIPage.ShowPage<UpgradePage>();
        CommonDownPage.nextPageIsModePage = res;
    }

    /// <summary>
    /// Reuses the existing bottom page when it is already active, and otherwise shows it, so
    /// repeated calls do not open it again.
    /// </summary>
    public CommonDownPage ShowCommonDownPage()
    {
        CommonDownPage commonDownPage = TTUIPage.GetPageInstance<CommonDownPage>();
        if (commonDownPage == null || (commonDownPage != null && !commonDownPage.isActive()))
        {
            commonDownPage = TTUIPage.ShowPage<CommonDownPage>();
        }
        return commonDownPage;
    }
}
