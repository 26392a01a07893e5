/*
 * Runs the shop page, which has a cash tab and a coin tab, each with six pack slots that are built
 * once in Awake and refilled from the CashShop table on each Active. The table is read by
 * position: rows 0 to 5 fill the cash slots and rows 6 to 11 fill the coin slots, and a slot's
 * purchase index is the same as its row. Clicking a slot either calls PurchasCallback at once in
 * test mode or passes that index to the SDK purchase. The static isCash flag chooses the visible
 * tab and keeps its value between openings, so UICommon.ShowShopPage can set it before the page is
 * shown.
 */
using UnityEngine;
using System.Collections.Generic;
using jalriNor.Excel;
    
public class ShopPage : TTUIPage
{
    /// <summary>
    /// Widgets of one pack slot: the button that starts the purchase, the amount label and the
    /// price label.
    /// </summary>
    class GoodInfo
    {
        public UIButton btn;
        public UILabel num;
        public UILabel price;
    }
    
    /// <summary>
    /// Sprite names swapped between the selected and unselected tab backgrounds by ItemChoose.
    /// </summary>
    readonly string      choosed = "yellow";
    readonly string      unChoose = "white";
    UIButton             cashChooseBtn;
    UISprite             cashChooseSp;
    UILabel              cashChooseText;
    UIButton             coinChooseBtn;
    UISprite             coinChooseSp;
    UILabel              coinChooseText;
    Transform            cashsTsf;
    GoodInfo[]           cashs;
    Transform            coinsTsf;
    GoodInfo[]           coins;

    List<CashShop>       cashShop;
    
    /// <summary>
    /// Static, so it outlives the page instance and can be set by other code before the page opens.
    /// </summary>
    public static bool  isCash = true;

    CommonTopPage       commonTopPage;

    public ShopPage()
        : base(UIType.Normal, UIMode.HideOther, UILife.UnGlobal, UILayer.LAYER9)
    {
        prefabName = "UI/chongzhipanel";
    }

    public override void Awake()
    {
        base.Awake();

        // Read once per page instance, and FreshCashs and FreshCoins index it directly, so the
        // table needs at least 12 rows in this order.
        cashShop = jalriNor.Legion.Routers.RouterDefault.ModelIns.SelectAll<CashShop>();
        // Both grids must be bound here, before Active, because ItemChoose and the Fresh methods
        // use cashsTsf, coinsTsf and the slot arrays.
        InitCashs();
        InitCoins();
        cashChooseBtn = transformCached.FindChild("chongzhi_shop_panel/chongzhi_cash_choose").gameObject.AddButton();
        cashChooseSp = cashChooseBtn.transform.FindChild("chongzhi_cash_sp").GetComponent<UISprite>();
        cashChooseText = cashChooseBtn.transform.FindChild("chongzhi_cash_num").GetComponent<UILabel>();
        coinChooseBtn = transformCached.FindChild("chongzhi_shop_panel/chongzhi_coin_choose").gameObject.AddButton();
        coinChooseSp = coinChooseBtn.transform.FindChild("chongzhi_coin_sp").GetComponent<UISprite>();
        coinChooseText = coinChooseBtn.transform.FindChild("chongzhi_coin_num").GetComponent<UILabel>();

        EventDelegate.Set(cashChooseBtn.onClick, () =>
        {
            isCash = true;
            ItemChoose();
        });

        EventDelegate.Set(coinChooseBtn.onClick, () =>
        {
            isCash = false;
            ItemChoose();
        });
    }

    public override void Active()
    {
        base.Active();
        // The bottom bar is closed while the shop covers the screen.
        TTUIPage.ClosePage<CommonDownPage>();
        FreshCashs();
        FreshCoins();
        // Runs after the refresh so the tab chosen by isCash, possibly set by the caller, is the
        // one shown.
        ItemChoose();
    }

    public override void UpdateStart()
    {
        base.UpdateStart();
        commonTopPage = TTUIPage.ShowPage<CommonTopPage>();
        commonTopPage.HideSetBackMoreGameBtn(true);
        commonTopPage.FreshPageName("SHOP");
        commonTopPage.FreshMoney();
    }

    void ItemChoose()
    {
        if(isCash)
        {
            cashChooseSp.spriteName = choosed;
            cashChooseText.color = GameGlobalData.yellowCol;
            coinChooseSp.spriteName = unChoose;
            coinChooseText.color = GameGlobalData.whiteCol;
        }
        else
        {
            coinChooseSp.spriteName = choosed;
            coinChooseText.color = GameGlobalData.yellowCol;
            cashChooseSp.spriteName = unChoose;
            cashChooseText.color = GameGlobalData.whiteCol;
        }
        // Exactly one grid is active at a time, because the two calls take opposite values of the
        // same flag.
        cashsTsf.gameObject.SetActiveRecursively(isCash);
        coinsTsf.gameObject.SetActiveRecursively(!isCash);
    }

    void InitCashs()
    {
        cashsTsf = transformCached.FindChild("chongzhi_cash_detail001");
        cashs = new GoodInfo[6];
        for(int i = 0; i < cashs.Length; i++)
        {
            cashs[i] = new GoodInfo();
            cashs[i].btn = cashsTsf.FindChild(string.Format("chongzhi_cash{0}", i)).gameObject.AddButton();
            // A per-iteration copy: the for variable is shared across iterations, so without this
            // copy every lambda would see its final value of 6.
            int index = i;
            EventDelegate.Set(cashs[i].btn.onClick, () =>
            {
                TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button", false, 1, 1);

                if (TUGlobalSingleton<GameGlobalData>.Singleton.isTest)
                {
                    // Test mode credits the pack at once, with no store round trip.
                    PurchasCallback(index);
                }
                else
                {
                    TUGlobalSingleton<galmetra.SDK.SDKConnect>.Singleton.Purchase(index);
                }                
            });
            cashs[i].num = cashsTsf.FindChild(string.Format("chongzhi_cash{0}/chongzhi_cash_num", i)).GetComponent<UILabel>();
            cashs[i].price = cashsTsf.FindChild(string.Format("chongzhi_cash{0}/chongzhi_cash_price", i)).GetComponent<UILabel>();
        }
    }

    void FreshCashs()
    {
        for(int i = 0; i < cashs.Length; i++)
        {
            cashs[i].num.text = cashShop[i].num.ToString();
            // The N format adds group separators and two decimals, so under an English culture
            // 4.99 shows as "$4.99" and 1234.5 as "$1,234.50".
            cashs[i].price.text = string.Format("${0:N}", cashShop[i].price);
        }
    }

    void InitCoins()
    {        
        coinsTsf = transformCached.FindChild("chongzhi_coin_detail001");
        coins = new GoodInfo[6];
        for(int i = 0; i < coins.Length; i++)
        {
            coins[i] = new GoodInfo();
            coins[i].btn = coinsTsf.FindChild(string.Format("chongzhi_coin{0}", i)).gameObject.AddButton();
            int index = i;
            EventDelegate.Set(coins[i].btn.onClick, () =>
            {
                TUSingleton<AudioManager>.Singleton.PlaySound(TTUIRoot.Instance.audio, "fx_button", false, 1, 1);

                if (TUGlobalSingleton<GameGlobalData>.Singleton.isTest)
                {
                    // The offset of 6 maps coin slot 0 to table row 6, matching FreshCoins and the
                    // coin branch of PurchasCallback.
                    PurchasCallback(6 + index);
                }
                else
                {
                    TUGlobalSingleton<galmetra.SDK.SDKConnect>.Singleton.Purchase(6 + index);
                }
            });
            coins[i].num = coinsTsf.FindChild(string.Format("chongzhi_coin{0}/chongzhi_coin_num", i)).GetComponent<UILabel>();
            coins[i].price = coinsTsf.FindChild(string.Format("chongzhi_coin{0}/chongzhi_coin_price", i)).GetComponent<UILabel>();
        }
    }

    void FreshCoins()
    {
        for(int i = 0; i < coins.Length; i++)
        {
            coins[i].num.text = cashShop[6 + i].num.ToString();
            coins[i].price.text = string.Format("${0:N}", cashShop[6 + i].price);
        }
    }

    /// <summary>
    /// Static, so it runs without a page instance; it reads the table again rather than using the
    /// instance field.
    /// </summary>
    public static void PurchasCallback(int index)
    {
        List<CashShop> cashShop = jalriNor.Legion.Routers.RouterDefault.ModelIns.SelectAll<CashShop>();

        // The index picks the currency, for example index 3 calls BuyCash with row 3's amount and
        // index 8 calls BuyCoin with row 8's amount.
        if (index < 6)
        {
            TUSingleton<UICommon>.Singleton.BuyCash(cashShop[index].num);
        }
        else if (index >= 6 && index <= 11)
        {
            TUSingleton<UICommon>.Singleton.BuyCoin(cashShop[index].num);
        }
        else
        {
            Debug.LogError(string.Format("Purchas index wrong: {0}", index));
        }

        CommonTopPage topPage = TTUIPage.GetPageInstance<CommonTopPage>();
        topPage.FreshMoney();
        // Counts each call as one recharge.
        jalriNor.Cs.Singleton<GameContext>.Instance.recharge_time++;
    }
}
