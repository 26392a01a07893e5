/*
 * Works out the player's level and level progress from the experience total in
 * GameGlobalData.userExp and the LevelUpInfo table, where each row holds the experience needed to
 * leave one level. Every getter except IsLeveled reruns Parse, so it reflects the current total
 * rather than a stored result. Add grants experience, parses before and after, and on a level
 * change builds a tip from the prompt of the level just left. Prompts from 1 to 6 also build the
 * mode unlock value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using wh.Utility;
using jalriNor.Excel;
using jalriNor.Legion.Routers;

public class UserInfoParse : TUSingleton<UserInfoParse>
{
    private int mUserLevel = 1;
    private bool mIsLeveled = false;
    private int mCurrentLevelExpMax;
    private int mCurrentLevelExp;
    private bool mIsLevelMax = false;
    private string mTip = string.Empty;
    private int mModeUnlockIndex = 0; 
    public List<LevelUpInfo> levelUpInfo;
    
    public bool IsLeveled
    {
        get { return mIsLeveled; }
    }
    public float Scale
    {
        get 
        {
            Parse();
            // Progress through the current level; 30 of a 100-point level gives 0.3, and max level
            // gives 1.
            return (float)mCurrentLevelExp / mCurrentLevelExpMax;
        }
    }
    public int currentLevelExpMax
    {
        get {
            Parse();
            return mCurrentLevelExpMax; 
        }
    }
    public int currentLevelExp
    {
        get {
            Parse();
            return mCurrentLevelExp; 
        }
    }
    public bool IsLevelMax
    {
        get { 
            Parse();
            return mIsLevelMax; 
        }
    }
    public int userLevel
    {
        get 
        {
            Parse(); 
            return mUserLevel;
        }   
    }
    public int BonusCash
    {
        get 
        {
            Parse();
            // Level 1 reads row 0. The clamp keeps the top level (Count + 1) on the last row.
            return levelUpInfo[Mathf.Clamp(mUserLevel - 1, 0, levelUpInfo.Count - 1)].cash;
        }   
    }
    public int BonusCoin
    {
        get 
        {
            Parse();
            return levelUpInfo[Mathf.Clamp(mUserLevel - 1, 0, levelUpInfo.Count - 1)].coin; 
        }   
    }
    public string Tip
    {
        get
        {
            Parse();
            return mTip;
        }
    }
    public int ModeUnlockIndex
    {
        get 
        {
            Parse();
            return mModeUnlockIndex;
        }
    }

    public override void Awake()
    {
        base.Awake();
        levelUpInfo = RouterDefault.ModelIns.SelectAll<LevelUpInfo>();
    }

    /// <summary>
    /// Adds each row's exp to a running sum and raises the level once for each threshold reached.
    /// With rows of 100 and 200 and userExp 150, row 0 (sum 100) is reached, giving level 2. Row 1
    /// (sum 300) is not, so current exp is 150 - (300 - 200) = 50 and the maximum is 200.
    /// </summary>
    private void Parse()
    {
        int expSum = 0;
        mUserLevel = 1;
        mIsLevelMax = false;
        mModeUnlockIndex = 0;
        for (int i = 0; i < levelUpInfo.Count; i++)
        {
            expSum += levelUpInfo[i].exp;
            if (TUGlobalSingleton<GameGlobalData>.Singleton.userExp >= expSum)
            {
                mUserLevel += 1;
                if (i == levelUpInfo.Count - 1)
                {
                    // Passing the last row gives level Count + 1.
                    mIsLevelMax = true;
                    // At the top level the bar shows the last level full.
                    mCurrentLevelExp = mCurrentLevelExpMax = levelUpInfo[i].exp;
                }
                int prompt = levelUpInfo[i].prompt;
                // Every reached row with a prompt from 1 to 6 passes prompt - 1 to SetFlagValue,
                // combining them into one value.
                if (prompt >= 1 && prompt <= 6)
                {
                    mModeUnlockIndex = MathUtility.SetFlagValue(mModeUnlockIndex, prompt-1);
                }
            }
            else
            {
                if (i == 0)
                {
                    // If row 0 is not reached, the whole total counts toward level 1.
                    mCurrentLevelExp = TUGlobalSingleton<GameGlobalData>.Singleton.userExp;
                }
                else
                {
                    mCurrentLevelExp = TUGlobalSingleton<GameGlobalData>.Singleton.userExp - (expSum - levelUpInfo[i].exp);
                }
                mCurrentLevelExpMax = levelUpInfo[i].exp;
                break;
            }
        }
     }

    /// <summary>
    /// find level from modeIndex data
    /// </summary>
    public int UnlockLevel(int modeIndex)
    {
        // Returns the level of the first row whose prompt equals modeIndex. With no match, it logs
        // and returns the last row's level.
        for (int i = 0; i < levelUpInfo.Count; i++)
        {
            if (levelUpInfo[i].prompt == modeIndex)
            {
                return levelUpInfo[i].level;
            }
        }
        Debugger.Log (string.Format("data is wrong, levelUpInfo count:{0}, index{1}!", levelUpInfo.Count, modeIndex));
        return levelUpInfo[levelUpInfo.Count-1].level;
    }

    public void Add(int add)
    {
        // Cleared first, so a gain that does not change the level leaves Tip empty.
        mTip = string.Empty;
        Parse();
        int oldLevel = mUserLevel;
        TUGlobalSingleton<GameGlobalData>.Singleton.userExp += add;
        Parse();
        if (oldLevel < mUserLevel)
        {
            mTip = string.Format("YOU HAVE REACHED LEVEL {0}!", mUserLevel);
            
            // Only the row of the level just left is read, so a gain that crosses several levels
            // reports that one row's prompt.
            int oldLevelIndex = oldLevel - 1;

            if (levelUpInfo[oldLevelIndex].prompt > 10)
            {
                // Prompts above 10 name a motorcycle: prompt 11 reads motorInfo[0]. The tip gains
                // "#MOTO#icon#name" only if that bike is not already owned.
                int index = levelUpInfo[oldLevelIndex].prompt - 11;

                string icon = TUSingleton<MotorParse>.Singleton.motorInfo[index].icon;
                string motoName = TUSingleton<MotorParse>.Singleton.motorInfo[index].name;
                if (!TUSingleton<MotorParse>.Singleton.motorInfo[index].got)
                {
                    mTip = string.Format("{0},BIKE READY FOR SALE!#MOTO#{1}#{2}", mTip, icon, motoName);
                }
            }

            else
            {
                string icon = string.Empty;

                int prompt = levelUpInfo[oldLevelIndex].prompt;
                // Prompts 1 to 3 choose a mode icon. Any other prompt from 4 to 10 still adds the
                // unlock text, with an empty icon.
                if (prompt > 0)
                {
                    if (prompt == 1)
                    {
                        icon = "police1.jpg";
                    }
                    else if (prompt == 2)
                    {
                        icon = "endless.jpg";
                    }
                    else if (prompt == 3)
                    {
                        icon = "time-trial.jpg";
                    }
                    mTip = string.Format("{0},FUNCTION HAS BEEN UNLOCKED!#MODE#{1}", mTip, icon);
                }
            }

            // Describes only the most recent Add, and is not recomputed by Parse.
            mIsLeveled = true;
            Debugger.Log("level up!");
        }
        else
        {
            mIsLeveled = false;
        }
    }
}
