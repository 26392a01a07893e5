/*
 * Shows the current limited-time offer from the LTOInfo table and runs its schedule. Check walks
 * the one-shot offers, then the repeating cycle of looping offers, and sets the shared static
 * curFlashSaleIndex to the offer whose window covers now. Through FreshCountDown it also starts a
 * timer that rewrites every label registered with Init and calls Check again when the timer ends.
 * A page instance notices index changes in Update and redraws its reward slots and prices. Buying
 * sends FlashSaleIndex plus the row to the SDK, and PurchaseCallback removes the offset, grants
 * the goods and marks the row finished.
 */
using System;
using System.Collections.Generic;
using wh;
using wh.Utility;
using galmetra.SDK;
using UnityEngine;
using jalriNor.Legion.Routers.Common;
using jalriNor.Legion.Routers;
using jalriNor.Excel;
using jalriNor.Cs;

public class FlashSalePage : TTUIPage
{
    #region 组件和字段
    UILabel origanPriceText;
    UILabel priceText;
    UIButton buyBtn;
    UIButton closeBtn;
    RewardInfo[] rewards;
    /// <summary>
    /// Rows of the LTOInfo table as last read by Check, indexed by table row. It stays null until
    /// Check first runs, and until then FreshRewards draws nothing.
    /// </summary>
    static List<LTOInfo> flashSaleInfo;
    /// <summary>
    /// The three reward slots, left to right. FreshRewards shows one, two or all of them depending
    /// on how many goods the offer lists.
    /// </summary>
    Transform[] goodGos;
    static UILabel flashSaleText;
    static string content;
    #endregion

    #region TTUIPage继承方法
    public FlashSalePage()
        : base(UIType.PopUp, UIMode.NeedBack, UILife.UnGlobal, UILayer.LAYER1)
    {
        // 资源路径赋值
        prefabName = "UI/xianshitegoupanel";
    }

    /// <summary>
    /// Row last drawn by this page. Starting at -1 makes the first Update redraw whatever
    /// curFlashSaleIndex holds.
    /// </summary>
    int shownFlashSaleIndex = -1;

    public override void Awake()
    {
        base.Awake();

        // 组件获取
        //__________________上部分：限时文字区域_________________
        flashSaleText = transformCached.FindChild("xianshitegou/xianshitegou_lto2/xianshitegou_time_limit").GetComponent<UILabel>();

        //__________________下部分：价格区域_________________
        origanPriceText = transformCached.FindChild("xianshitegou/xianshitegou_lto4/xianshitegou_not_just").GetComponent<UILabel>();
        priceText = transformCached.FindChild("xianshitegou/xianshitegou_lto4/xianshitegou_purchase_button/xianshitegou_lto_price").GetComponent<UILabel>();


        // Registers the time-limit label so each countdown tick rewrites it as this prefix
        // followed by the remaining time.
        Init(flashSaleText, "PROME ENDS IN [422312]");

        goodGos = new Transform[3];

        goodGos[0] = transformCached.FindChild("xianshitegou/xianshitegou_lto3/xianshitegou0");
        goodGos[1] = transformCached.FindChild("xianshitegou/xianshitegou_lto3/xianshitegou1");
        goodGos[2] = transformCached.FindChild("xianshitegou/xianshitegou_lto3/xianshitegou2");

        //逻辑注册
        buyBtn = transformCached.FindChild("xianshitegou/xianshitegou_lto4/xianshitegou_purchase_button").gameObject.AddButton();
        closeBtn = transformCached.FindChild("xianshitegou/xianshitegou_lto1/xianshitegou_lto_off").gameObject.AddButton();

        // The product id is FlashSaleIndex plus the table row, so row 2 is sent as 14;
        // PurchaseCallback subtracts the offset back.
        EventDelegate.Set(buyBtn.onClick,
            () =>
            {
                Debugger.Log(string.Format("Flash Sale Purchase request: {0}", curFlashSaleIndex));
                TUGlobalSingleton<SDKConnect>.Singleton.Purchase(FlashSaleIndex + curFlashSaleIndex);
            });

        EventDelegate.Set(closeBtn.onClick,
            () =>
            {
                TTUIPage.ClosePage(this);
            });
    }

    public override void Active()
    {
        base.Active();

        // Check runs before drawing so that curFlashSaleIndex names the offer that is live right
        // now.
        Check();

        FreshRewards();
    }

    public override void Update()
    {
        base.Update();

        // curFlashSaleIndex is static and can change from the countdown's completion callback, so
        // the page polls it each frame and redraws only when it moves.
        if (shownFlashSaleIndex != curFlashSaleIndex)
        {
            FreshRewards();

            shownFlashSaleIndex = curFlashSaleIndex;
        }
    }
    #endregion

    #region TTUIPage公有方法
    void FreshRewards()
    {
        if (flashSaleInfo == null)
            return;

        // good_id and good_count are parallel comma lists: entry i of counts belongs to entry i of
        // goods.
        string[] goods = flashSaleInfo[curFlashSaleIndex].good_id.Split(',');
        string[] counts = flashSaleInfo[curFlashSaleIndex].good_count.Split(',');

        rewards = new RewardInfo[goods.Length];

        // With three goods, every slot is used in order.
        if (goods.Length == 3)
        {
            for (int i = 0; i < goodGos.Length; i++)
            {
                goodGos[i].gameObject.SetActiveRecursively(true);

                rewards[i] = new RewardInfo();
                rewards[i].icon = goodGos[i].FindChild("xianshitegou_icon").GetComponent<UISprite>();
                rewards[i].num = goodGos[i].FindChild("xianshitegou_num").GetComponent<UILabel>();
            }
        }
        else if (goods.Length == 2)
        {
            // Two goods fill the outer slots 0 and 2 and hide the middle one, so rewards[0] and
            // rewards[1] map to slots 0 and 2.
            int index = 0;
            for (int i = 0; i < goodGos.Length; i++)
            {
                if (i == 1)
                {
                    goodGos[i].gameObject.SetActiveRecursively(false);
                }
                else
                {
                    goodGos[i].gameObject.SetActiveRecursively(true);

                    rewards[index] = new RewardInfo();
                    rewards[index].icon = goodGos[i].FindChild("xianshitegou_icon").GetComponent<UISprite>();
                    rewards[index].num = goodGos[i].FindChild("xianshitegou_num").GetComponent<UILabel>();
                    index++;

                }
            }
        }
        else if (goods.Length == 1)
        {
            // A single good is centred in slot 1, and the outer slots are hidden.
            int index = 0;
            for (int i = 0; i < goodGos.Length; i++)
            {
                if (i == 1)
                {
                    goodGos[i].gameObject.SetActiveRecursively(true);

                    rewards[index] = new RewardInfo();
                    rewards[index].icon = goodGos[i].FindChild("xianshitegou_icon").GetComponent<UISprite>();
                    rewards[index].num = goodGos[i].FindChild("xianshitegou_num").GetComponent<UILabel>();
                    index++;
                }
                else
                {
                    goodGos[i].gameObject.SetActiveRecursively(false);
                }
            }
        }

        // The two named entries are currency sprites drawn with their amount, so "icon_gold6" with
        // count "5000" shows X5000. Any other entry is parsed as a motor index, rounded up, and
        // shows that motor's icon and name with X1; its count is not used.
        for (int i = 0; i < rewards.Length; i++)
        {
            if (goods[i].Equals("icon_gold6"))
            {
                rewards[i].icon.spriteName = "icon_gold6";
                rewards[i].num.text = string.Format("X{0}", float.Parse(counts[i]));
            }
            else if (goods[i].Equals("icon_buck6"))
            {
                rewards[i].icon.spriteName = "icon_buck6";
                rewards[i].num.text = string.Format("X{0}", float.Parse(counts[i]));
            }
            else
            {
                int motoIndex = Mathf.CeilToInt(float.Parse(goods[i]));
                rewards[i].icon.spriteName = TUSingleton<MotorParse>.Singleton.motorInfo[motoIndex].icon;
                rewards[i].num.text = string.Format("{0} X1", TUSingleton<MotorParse>.Singleton.motorInfo[motoIndex].name);
            }
        }

        origanPriceText.text = string.Format("NOT ${0}", flashSaleInfo[curFlashSaleIndex].Original_price);
        priceText.text = string.Format("JUST ${0}", flashSaleInfo[curFlashSaleIndex].price);
    }

    /// <summary>
    /// Offers split by their loop flag. One-shot offers run once in table order, and looping ones
    /// repeat as a cycle after them.
    /// </summary>
    static List<LTOInfo> loopFlashSaleInfo = new List<LTOInfo>();
    static List<LTOInfo> unLoopFlashSaleInfo = new List<LTOInfo>();

    /// <summary>
    /// Labels that every countdown tick rewrites, shared across pages through Init.
    /// </summary>
    static List<FlashSaleTextInfo> countDown = new List<FlashSaleTextInfo>();

    static int curFlashSaleIndex = 0;

    /// <summary>
    /// Offset added to a table row to form the purchase product id.
    /// </summary>
    public const int FlashSaleIndex = 12;

    /// <summary>
    /// Returns true only when some offer's window covers now and that offer is not finished. A
    /// covered but finished offer returns false, and so does running past every window. As side
    /// effects it sets curFlashSaleIndex to the covered row and saves updated finish flags.
    /// </summary>
    public static bool Check()
    {
        // Re-reads the table each time so that finish flags written by PurchaseCallback are seen.
        flashSaleInfo = RouterDefault.ModelIns.SelectAll<LTOInfo>();

        // Both lists are cleared before refilling so repeated calls do not duplicate rows.
        loopFlashSaleInfo.Clear();
        unLoopFlashSaleInfo.Clear();
        // One-shot offers run first, then looping offers; curFlashSaleIndex is the offer's row in
        // the table.
        for (int i = 0; i < flashSaleInfo.Count; i++)
        {
            if (flashSaleInfo[i].loop)
            {
                loopFlashSaleInfo.Add(flashSaleInfo[i]);
            }
            else
            {
                unLoopFlashSaleInfo.Add(flashSaleInfo[i]);
            }
        }

        // Running end offset in ms of the windows walked so far, with time given in hours. For
        // example, offers of 24 and 48 hours end at 86,400,000 and 259,200,000 ms.
        double delayTime = 0;

        for (int i = 0; i < unLoopFlashSaleInfo.Count; i++)
        {
            delayTime += (unLoopFlashSaleInfo[i].time * 60 * 60 * 1000);
            if (FreshCountDown(delayTime, TUGlobalSingleton<GameGlobalData>.Singleton.nowMS))
            {
                curFlashSaleIndex = flashSaleInfo.IndexOf(unLoopFlashSaleInfo[i]);

                if (!unLoopFlashSaleInfo[i].finish)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            // Reaching here means this one-shot window is over, so the offer is marked finished
            // once and saved.
            if (!unLoopFlashSaleInfo[i].finish)
            {
                unLoopFlashSaleInfo[i].finish = true;

                RouterDefault.ModelIns.Update<LTOInfo>(unLoopFlashSaleInfo[i]);

                Debugger.Log(string.Format("LOT: {0} is Over!", unLoopFlashSaleInfo[i].good_id));
            }
        }

        double loopTime = 0;
        double loopBaseTime = FlashSaleProvider.GetBaseTime();
        for (int i = 0; i < loopFlashSaleInfo.Count; i++)
        {
            loopTime += (loopFlashSaleInfo[i].time * 60 * 60 * 1000);
        }

        // Counts the whole cycles elapsed since the one-shot offers ended, truncated toward zero.
        // With a 48-hour cycle and 100 hours past that point it is 2, so delayTime skips 96 hours
        // and the walk below starts inside the current cycle.
        int loopTimes = (int)((TUGlobalSingleton<GameGlobalData>.Singleton.nowMS - loopBaseTime - delayTime) / loopTime);

        delayTime += (loopTime * loopTimes);

        // Walks the current cycle. Each looping offer whose window is not the live one has finish
        // cleared and saved, so it can be bought again in a later cycle.
        for (int i = 0; i < loopFlashSaleInfo.Count; i++)
        {
            delayTime += (loopFlashSaleInfo[i].time * 60 * 60 * 1000);
            if (FreshCountDown(delayTime, TUGlobalSingleton<GameGlobalData>.Singleton.nowMS))
            {
                curFlashSaleIndex = flashSaleInfo.IndexOf(loopFlashSaleInfo[i]);

                if (!loopFlashSaleInfo[i].finish)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                loopFlashSaleInfo[i].finish = false;

                RouterDefault.ModelIns.Update<LTOInfo>(loopFlashSaleInfo[i]);
            }
        }

        // No looping offer covers now either, so there is nothing to show.
        return false;
    }

    /// <summary>
    /// Returns whether the window ending at endOffsetMs still covers nowMMS. When it does, starts
    /// a one-second timer that rewrites every registered label, and calls Check again when the
    /// timer runs out to move on to the next offer.
    /// </summary>
    static bool FreshCountDown(double endOffsetMs, double nowMMS)
    {
        // The callback receives the seconds left. The timer's once-a-second update writes each
        // label's content, then the remaining time, then "[-]".
        bool res = FlashSaleProvider.FlashSaleCountDown(endOffsetMs, nowMMS, (second) =>
        {
            TUSingleton<SmartTimer>.Singleton.SubscribePool(SmartTimer.TimerName.FlashSale, second, false, TimeEventType.IngoreTimeScale).SetIntervalTime(1f, null).OnUpdate((e) =>
            {
                for (int i = 0; i < countDown.Count; i++)
                {
                    countDown[i].label.text = string.Format("{0}{1}{2}", countDown[i].content, e.surplusTimeRound.TimeToString(true, true, true, ':'), "[-]");
                }
            }).OnComplete(() =>
            {
                // When the offer's time runs out, Check picks the next offer and starts a new
                // timer for it.
                Check();
            }).Start();
        });

        return res;
    }

    /// <summary>
    /// Adds a label with its text prefix unless that same label object is already registered.
    /// Calling it again for the same label keeps the first prefix.
    /// </summary>
    public static void Init(UILabel label, string str)
    {
        bool have = false;
        for (int i = 0; i < countDown.Count; i++)
        {
            if (countDown[i].label == label)
            {
                have = true;
                break;
            }
        }
        if (!have)
        {
            countDown.Add(new FlashSaleTextInfo(label, str));
        }
    }
    #endregion

    #region TTUIPage覆盖方法
    #endregion

    #region TTUIPage私有方法
    #endregion

    #region 事件处理
    #endregion

    #region 调试代码
    #endregion

    #region 回调
    /// <summary>
    /// Takes the product id returned from a purchase. An id below FlashSaleIndex is logged as an
    /// error and used unchanged as the row.
    /// </summary>
    public static void PurchaseCallback(int index)
    {
        if (index >= FlashSaleIndex)
            index -= FlashSaleIndex;
        else
            Debug.LogError(string.Format("purchase index is wrong: {0}",index));
        // Reads a fresh copy of the table to look up the purchased row's goods.
        List<LTOInfo> allFlashSaleInfo = RouterDefault.ModelIns.SelectAll<LTOInfo>();

        string[] goods = allFlashSaleInfo[index].good_id.Split(',');
        string[] counts = allFlashSaleInfo[index].good_count.Split(',');

        Debugger.Log(string.Format("Flash Sale Purchase callback: {0}", index));

        //speical log
        if (index == 0)
        {
            // Rows 0 to 5 each send their own analytics event; other rows send none.
            Singleton<FlurryLogger>.Instance.First_LTO(0);
        }
        else if (index == 1)
        {
            Singleton<FlurryLogger>.Instance.Second_LTO(0);
        }
        else if (index == 2)
        {
            Singleton<FlurryLogger>.Instance.Third_LTO(0);
        }
        else if (index == 3)
        {
            Singleton<FlurryLogger>.Instance.Fourth_LTO(0);
        }
        else if (index == 4)
        {
            Singleton<FlurryLogger>.Instance.Fifth_LTO(0);
        }
        else if (index == 5)
        {
            Singleton<FlurryLogger>.Instance.Sixth_LTO(0);
        }

        // Parses goods the same way as FreshRewards. Currency counts are rounded up, so "99.5"
        // adds 100 coins, and other entries unlock the motor at that index.
        for (int i = 0; i < goods.Length; i++)
        {
            if (goods[i].Equals("icon_gold6"))
            {
                int c = Mathf.CeilToInt(float.Parse(counts[i]));
                Singleton<GameContext>.Instance.coin += c;

                Debugger.Log(string.Format("Flash Sale Purchase callback coin: {0}", c));
            }
            else if (goods[i].Equals("icon_buck6"))
            {
                int c = Mathf.CeilToInt(float.Parse(counts[i]));
                Singleton<GameContext>.Instance.cash += c;

                Debugger.Log(string.Format("Flash Sale Purchase callback cash: {0}", c));
            }
            else
            {
                int motoIndex = Mathf.CeilToInt(float.Parse(goods[i]));
                TUSingleton<MotorParse>.Singleton.SaveMotoGoData(motoIndex);

                Debugger.Log(string.Format("Flash Sale Purchase callback moto: {0}", motoIndex));
            }
        }

        Singleton<GameContext>.Instance.recharge_time++;

        // Marking the row finished and saving it makes Check return false for it for the rest of
        // its window.
        flashSaleInfo[index].finish = true;
        RouterDefault.ModelIns.Update<LTOInfo>(flashSaleInfo[index]);

        // Refreshes the top bar's money, hides the main page's flash sale entry if that page
        // exists, then closes this popup.
        CommonTopPage commonTopPage = TTUIPage.GetPageInstance<CommonTopPage>();
        commonTopPage.FreshMoney();

        MainPage mainPage = TTUIPage.GetPageInstance<MainPage>();
        if (mainPage != null)
        {
            mainPage.ShowFlashSale(false);
        }

        ClosePage<FlashSalePage>();
    }
    #endregion

    #region TTUIPage子类
     /// <summary>
     /// Pairs a countdown label with the prefix drawn before the remaining time.
     /// </summary>
     public class FlashSaleTextInfo
    {
        public UILabel label;
        public string content;
        public FlashSaleTextInfo(UILabel _label, string _content)
        {
            this.label = _label;
            this.content = _content;
        }
    }
    /// <summary>
    /// Icon and amount widgets of one reward slot.
    /// </summary>
    class RewardInfo
    {
        public UISprite icon;
        public UILabel num;
    }
    #endregion
}
