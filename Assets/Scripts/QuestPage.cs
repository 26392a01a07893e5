/*
 * Shows the daily quest list and pays out quest rewards. quest_state in GameContext is a
 * comma-separated list of index_completed_bonusGot entries. Its entry count fixes how many quest
 * slots are wired in Awake, and each entry's index selects the QuestInfo row that supplies the
 * name, description, icon and reward. FreshQuestInfo re-parses quest_state on each activation and
 * after each collection, so the rows follow the saved string. Collecting goes through
 * DailyQuest.Got, which pays out and saves, then the list and money display are refreshed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using wh.Utility;
using jalriNor.Excel;
using jalriNor.Legion.Routers;
using jalriNor.Cs;

public class QuestPage : TTUIPage
{
    Transform quests;
    /// <summary>
    /// Rows from the QuestInfo table in SelectAll order; an entry's index is a position in this
    /// list.
    /// </summary>
    List<QuestInfo> questInfo;
    DailyQuest dailyQuest;
    CommonTopPage commonTopPage;
    public QuestPage()
        : base(UIType.Normal, UIMode.HideOther, UILife.UnGlobal, UILayer.LAYER2)
    {
        prefabName = "UI/questpanel";
    }
    public override void Awake()
    {
        base.Awake();
        commonTopPage = GetPageInstance<CommonTopPage>();

        InitQuestInfo();
    }
    public override void Active()
    {
        base.Active();
        TUSingleton<GarageControllor>.Singleton.ChangeMotoCenter(false, false);
        commonTopPage.HideSetBackMoreGameBtn(true);
        commonTopPage.FreshPageName("QUEST");
        commonTopPage.FreshMoney();
        FreshQuestInfo();
    }
    public override void UpdateStart()
    {
        base.UpdateStart();

        TUGlobalSingleton<galmetra.SDK.SDKConnect>.Singleton.ShowFeatureviewRect(1);
    }
    public override void Hide()
    {
        base.Hide();
        TUGlobalSingleton<galmetra.SDK.SDKConnect>.Singleton.HideFeatureview();
    }
    void InitQuestInfo()
    {
        string[] questDatas = jalriNor.Cs.Singleton<GameContext>.Instance.quest_state.Split(',');
        // The slot count comes from quest_state once, here; datas and items both keep this length,
        // so later quest_state strings are expected to hold the same number of entries.
        dailyQuest = new DailyQuest(questDatas.Length);
        questInfo = RouterDefault.ModelIns.SelectAll<QuestInfo>();
        quests = transformCached.FindChild("quest_quests");
        for (int i = 0; i < dailyQuest.items.Length; i++)
        {
            dailyQuest.items[i] = new QuestItem();
            // Slots are found by child names quest0, quest1 and so on, so the prefab needs one
            // such child per entry.
            dailyQuest.items[i].getBtn = quests.FindChild(string.Format("quest{0}/quest_get_button", i)).gameObject.AddButton();
            dailyQuest.items[i].getBtnTipGo = quests.FindChild(string.Format("quest{0}/quest_button_tip", i)).gameObject;
            dailyQuest.items[i].nameText = quests.FindChild(string.Format("quest{0}/quest_mission1/quest_mission1_txt", i)).GetComponent<UILabel>();
            dailyQuest.items[i].describeText = quests.FindChild(string.Format("quest{0}/quest_mission1/quest_detail1", i)).GetComponent<UILabel>();
            dailyQuest.items[i].bonusText = quests.FindChild(string.Format("quest{0}/quest_bonus1/quest_cashnum1", i)).GetComponent<UILabel>();
            dailyQuest.items[i].bonusGo = quests.FindChild(string.Format("quest{0}/quest_bonus1", i)).gameObject;
            dailyQuest.items[i].bonusTipGo = quests.FindChild(string.Format("quest{0}/quest_bonus_tip", i)).gameObject;
            dailyQuest.items[i].iconSp = quests.FindChild(string.Format("quest{0}/quest_icon1", i)).GetComponent<UISprite>();
            dailyQuest.items[i].bonusSp = quests.FindChild(string.Format("quest{0}/quest_bonus1/quest_icon_pic1_bg/quest_icon_pic1", i)).GetComponent<UISprite>();
            dailyQuest.items[i].bonusBgSp = quests.FindChild(string.Format("quest{0}/quest_bonus1/quest_icon_pic1_bg", i)).GetComponent<UISprite>();
            dailyQuest.items[i].getBtnSp = dailyQuest.items[i].getBtn.GetComponent<UISprite>();
            dailyQuest.items[i].getBtnText = dailyQuest.items[i].getBtn.transform.FindChild("quest_getnum1").GetComponent<UILabel>();
            // Per-iteration copy: every closure shares the same for-loop variable, so capturing i
            // would give each button the loop's final value.
            int ii = i;
            EventDelegate.Set(
                dailyQuest.items[ii].getBtn.onClick,
                () =>
                {
                    dailyQuest.Got(ii);
                    // This rebuilds datas from quest_state, so the collected state shows only once
                    // GotSave has written it back there.
                    FreshQuestInfo();
                    commonTopPage.FreshMoney();
                });
        }
    }
    /// <summary>
    /// Static so ModePage can call it without an instance. An entry with no '_', including an
    /// empty quest_state, throws on values[1].
    /// </summary>
    public static bool HasBonusUngot()
    {
        string[] questDatas = jalriNor.Cs.Singleton<GameContext>.Instance.quest_state.Split(',');
        for (int i = 0; i < questDatas.Length; i++)
        {
            string[] values = questDatas[i].Split('_');
            // Example: the entry "2_True_False" is completed but not collected, so this returns
            // true; bool.Parse accepts both "True" and "true".
            if (bool.Parse(values[1]) && !bool.Parse(values[2]))
            {
                return true;
            }
        }
        return false;
    }
    void FreshQuestInfo()
    {
        // Example entry "3_True_False" means QuestInfo row 3, completed, reward not yet taken.
        string[] questDatas = jalriNor.Cs.Singleton<GameContext>.Instance.quest_state.Split(',');
        for (int i = 0; i < questDatas.Length; i++)
        {
            string[] values = questDatas[i].Split('_');
            dailyQuest.datas[i] = new QuestData();
            dailyQuest.datas[i].index = int.Parse(values[0]);
            dailyQuest.datas[i].isCompleted = bool.Parse(values[1]);
            dailyQuest.datas[i].isBonusGot = bool.Parse(values[2]);
            // Both amounts are copied, so Got passes cash and coin on together even when one of
            // them is zero.
            dailyQuest.datas[i].bonusNumCash = questInfo[dailyQuest.datas[i].index].cashprice;
            dailyQuest.datas[i].bonusNumCoin = questInfo[dailyQuest.datas[i].index].coinprice;
        }
        for (int i = 0; i < dailyQuest.items.Length; i++)
        {
            int j = dailyQuest.datas[i].index;
            dailyQuest.items[i].nameText.text = questInfo[j].name;
            dailyQuest.items[i].describeText.text = questInfo[j].description;
            dailyQuest.items[i].iconSp.spriteName = questInfo[j].icon;
            // Coin wins: a row with any coin reward shows only the coin amount and gold icon, even
            // if it also has a cash price.
            if (questInfo[j].coinprice > 0)
            {
                dailyQuest.items[i].bonusText.text = questInfo[j].coinprice.ToString();
                dailyQuest.items[i].ShowBonusCash(false);
            }
            else
            {
                dailyQuest.items[i].bonusText.text = questInfo[j].cashprice.ToString();
                dailyQuest.items[i].ShowBonusCash(true);
            }
            // Completed quests get a yellow, enabled collect button; incomplete ones are greyed
            // out with the button disabled.
            if (dailyQuest.datas[i].isCompleted)
            {
                dailyQuest.items[i].Enable();
            }
            else
            {
                dailyQuest.items[i].Disable();
            }
            // This runs after Enable or Disable, so a collected quest ends with its button and
            // bonus hidden and its texts dimmed.
            if (dailyQuest.datas[i].isBonusGot)
            {
                dailyQuest.items[i].Finish(true);
            }
            else
            {
                dailyQuest.items[i].Finish(false);
            }
        }
    }
    class QuestItem
    {
        public UILabel nameText;
        public UILabel describeText;
        public UILabel bonusText;
        public UISprite bonusSp;
        public UISprite bonusBgSp;
        public UISprite getBtnSp;
        public UILabel getBtnText;
        public UISprite iconSp;
        public UIButton getBtn;
        public GameObject bonusGo;
        public GameObject getBtnTipGo;
        public GameObject bonusTipGo;
        public void Disable()
        {
            bonusBgSp.color = Color.grey;
            getBtnSp.spriteName = "downdigrey";
            getBtnText.color = Color.white;
            getBtn.enabled = false;
        }
        public void Enable()
        {
            bonusBgSp.color = Color.yellow;
            getBtnSp.spriteName = "yellow";
            getBtnText.color = Color.black;
            getBtn.enabled = true;
        }
        public void ShowBonusCash(bool isCash)
        {
            if (isCash)
            {
                bonusSp.spriteName = "icon_buck1";
            }
            else
            {
                bonusSp.spriteName = "icon_gold1";
            }
        }
        /// <summary>
        /// True hides the collect button and bonus, shows both tip objects and dims the icon and
        /// texts to half alpha; false restores all of these.
        /// </summary>
        public void Finish(bool b)
        {
            bonusTipGo.SetActiveRecursively(b);
            getBtnTipGo.SetActiveRecursively(b);
            getBtn.gameObject.SetActiveRecursively(!b);
            bonusGo.SetActiveRecursively(!b);
            if (b)
            {
                iconSp.alpha = 0.5f;
                nameText.alpha = 0.5f;
                describeText.alpha = 0.5f;
                bonusText.alpha = 0.5f;
            }
            else
            {
                iconSp.alpha = 1f;
                nameText.alpha = 1f;
                describeText.alpha = 1f;
                bonusText.alpha = 1f;
            }
        }
    }
    class QuestData
    {
        public int index;
        public bool isBonusGot;
        public bool isCompleted;
        public int bonusNumCash;
        public int bonusNumCoin;
    }
    /// <summary>
    /// Holds the parsed state and the widgets for each slot at matching array positions.
    /// </summary>
    class DailyQuest
    {
        public QuestData[] datas;
        public QuestItem[] items;
        public DailyQuest(int length)
        {
            datas = new QuestData[length];
            items = new QuestItem[length];
        }
        /// <summary>
        /// Marks the slot collected in memory, adds its cash and coin to the player's money, and
        /// passes the slot position to QuestListener.GotSave.
        /// </summary>
        public void Got(int index)
        {
            datas[index].isBonusGot = true;
            TUSingleton<UICommon>.Singleton.BuyCash(datas[index].bonusNumCash);
            TUSingleton<UICommon>.Singleton.BuyCoin(datas[index].bonusNumCoin);
            TUGlobalSingleton<QuestListener>.Singleton.GotSave(index);
        }
    }
}
