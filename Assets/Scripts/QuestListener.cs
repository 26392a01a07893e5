/*
 * Draws a set of quests from the QuestInfo table, keeps their progress in GameContext.quest_state
 * as one comma-separated string, and hooks each drawn quest's condition expression to a callback
 * that marks it complete. Each entry has the form "index_completed_claimed", for example
 * "7_False_False,2_True_False". StartListening calls Check first, so a new set is drawn whenever
 * the state is the text "null". ResetListening writes that text back and zeroes the counters, so
 * the next StartListening draws afresh. CompleteSave and GotSave rebuild the whole string,
 * changing the second or third field of one entry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using jalriNor.Excel;
using jalriNor.Legion.Routers;
using DG.Tweening;
using jalriNor.Cs;
using jalriNor.Unity;
using wh.Utility;

/// <summary>
/// 单例
/// 任务监测
/// </summary>
public class QuestListener : TUGlobalSingleton<QuestListener>
{
    /// <summary>
    /// Check reads the drawn array up to this count, so the draw must return at least QUEST_NUM
    /// values.
    /// </summary>
    const int QUEST_NUM = 4;
    /// <summary>
    /// The first field of each quest_state entry is an index into this list.
    /// </summary>
    List<QuestInfo> questInfo;
    /// <summary>
    /// One expression per quest_state entry. They are kept so the next StartListening can stop them
    /// before building new ones.
    /// </summary>
    GameContextBoolExpression[] listeners;

    public override void Awake()
    {
        base.Awake();
        // The table is read only here, so later changes to the model are not picked up.
        questInfo = RouterDefault.ModelIns.SelectAll<QuestInfo>();
    }

    void Start()
    {
        // Calls LoginTimeCount by name after one second and then every second. Renaming that
        // method would stop the count without any error.
        InvokeRepeating("LoginTimeCount", 1, 1);
    }
    /// <summary>
    /// 登录时长统计
    /// </summary>
    void LoginTimeCount()
    {
        // Counts the seconds logged in since the last quest draw.
        GameContext.Instance.login_time++;
    }

    /// <summary>
    /// 检测是否存在任务数据
    /// </summary>
    void Check()
    {
        // The marker is the literal text "null", not a null reference. ResetListening writes it.
        if (GameContext.Instance.quest_state.Equals("null"))
        {
            int[] randArray = MathUtility.GetUnrepeatIntValue(questInfo.Count, QUEST_NUM).ToArray();

            string str = string.Empty;
            // Each entry becomes "index_False_False", because bool formats as "False", with a
            // comma after every entry except the last. Indices 7, 2, 9, 0 give
            // "7_False_False,2_False_False,9_False_False,0_False_False".
            for (int i = 0; i < QUEST_NUM; i++)
            {
                string str1 = string.Empty;
                if (i == QUEST_NUM - 1)
                {
                    str1 = string.Format("{0}_{1}_{2}", randArray[i], false, false);
                }
                else
                {
                    str1 = string.Format("{0}_{1}_{2},", randArray[i], false, false);
                }

                str = string.Format("{0}{1}", str, str1);
            }
            GameContext.Instance.quest_state = str;
        }
    }

    public void ResetListening()
    {
        // Resetting to "null" makes the next StartListening draw new quests, and the counters
        // below restart from zero for them.
        GameContext.Instance.quest_state = "null";
        GameContext.Instance.die_times = 0;
        GameContext.Instance.overtake_car = 0;
        GameContext.Instance.row_overtake_car = 0;
        GameContext.Instance.play_time = 0;
        GameContext.Instance.quest_complete = 0;
        GameContext.Instance.login_time = 0;
        GameContext.Instance.police_chase_times = 0;
        GameContext.Instance.endless_times = 0;
        GameContext.Instance.time_trial_times = 0;
        GameContext.Instance.upgrade_times = 0;
        GameContext.Instance.color_times = 0;
        GameContext.Instance.consume_cash = 0;
        GameContext.Instance.consume_coin = 0;
        GameContext.Instance.recharge_time = 0;
		GameContext.Instance.get_cash_today = 0;
    }

    public void StartListening()
    {
        Check();
        string str = GameContext.Instance.quest_state;

        string[] strs = str.Split(',');
        if (strs.Length > 0)
        {
            // The previous draw's conditions stop first, or they would complete the new quests.
            if (listeners != null) foreach (var listener in listeners) listener.StopListening(null);
            // The array gets one slot per stored entry, not per QUEST_NUM.
            listeners = new GameContextBoolExpression[strs.Length];
            for (int i = 0; i < strs.Length; i++)
            {
                // Copying to a local gives each callback its own slot number. The for-loop
                // variable is shared across iterations, so capturing i directly would give every
                // callback the final value.
                int index = i;
                string s = strs[index];
                string[] fields = s.Split('_');
                int questIndex = int.Parse(fields[0]);
                // The first field selects the quest row, and its trimmed condition text builds the
                // expression.
                listeners[index] = GameContextBoolExpression.Get(questInfo[questIndex].condition.Trim());

                listeners[index].StartListening((key, message) =>
                {
                    // The callback rereads quest_state instead of using s, because CompleteSave
                    // and GotSave may have rewritten it since listening began.
                    string[] entries = GameContext.Instance.quest_state.Split(',');
                    string[] savedFields = entries[index].Split('_');
                    // The second field is the completed flag, so a quest that already fired shows
                    // no tip and is not counted again.
                    if (!bool.Parse(savedFields[1]))
                    {
                        QuestTipPage.questname = questInfo[questIndex].name;
                        TTUIPage.ShowPage<QuestTipPage>();
                        CompleteSave(index);
                        GameContext.Instance.quest_complete++;
                    }
                });
            }
        }
    }

    /// <summary>
    /// 记录当前已完成任务索引
    /// </summary>
    void CompleteSave(int index)
    {
        // Splitting on commas drops the separators, so the loop adds a comma back after every
        // entry but the last. With index 1, "7_False_False,2_False_False" becomes
        // "7_False_False,2_True_False". An index outside the range leaves every entry as it was.
        string[] entries = GameContext.Instance.quest_state.Split(',');
        string str = string.Empty;
        for (int i = 0; i < entries.Length; i++)
        {
            string[] data = entries[i].Split('_');
            if (i == entries.Length - 1)
            {
                if (i == index)
                {
                    // Only the completed field is set; the claimed field is copied through.
                    entries[i] = string.Format("{0}_{1}_{2}", data[0], true, data[2]);
                }
                else
                {
                    entries[i] = string.Format("{0}_{1}_{2}", data[0], data[1], data[2]);
                }
            }
            else
            {
                if (i == index)
                {
                    entries[i] = string.Format("{0}_{1}_{2},", data[0], true, data[2]);
                }
                else
                {
                    entries[i] = string.Format("{0}_{1}_{2},", data[0], data[1], data[2]);
                }
            }

            str = string.Format("{0}{1}", str, entries[i]);
        };

        GameContext.Instance.quest_state = str;
    }

    /// <summary>
    /// 记录当前已获得任务索引
    /// </summary>
    public void GotSave(int index)
    {
        // Same rebuild as CompleteSave, but it sets the third, claimed field. Index 0 on
        // "7_True_False,2_False_False" gives "7_True_True,2_False_False".
        string[] entries = GameContext.Instance.quest_state.Split(',');
        string str = string.Empty;
        for (int i = 0; i < entries.Length; i++)
        {
            string[] data = entries[i].Split('_');
            if (i == entries.Length - 1)
            {
                if (i == index)
                {
                    entries[i] = string.Format("{0}_{1}_{2}", data[0], data[1], true);
                }
                else
                {
                    entries[i] = string.Format("{0}_{1}_{2}", data[0], data[1], data[2]);
                }
            }
            else
            {
                if (i == index)
                {
                    entries[i] = string.Format("{0}_{1}_{2},", data[0], data[1], true);
                }
                else
                {
                    entries[i] = string.Format("{0}_{1}_{2},", data[0], data[1], data[2]);
                }
            }

            str = string.Format("{0}{1}", str, entries[i]);
        };

        GameContext.Instance.quest_state = str;
    }
}
