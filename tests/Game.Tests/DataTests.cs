/*
 * Checks the saved game data through the game's singletons and providers. Each test changes
 * values, calls Restart and asserts what the reloaded objects read, so a pass shows which values
 * reach storage and which stay in memory only.
 */
using System.Collections.Generic;
using jalriNor.Excel;
using jalriNor.Legion.Routers;
using jalriNor.Legion.Routers.Common;
using UnityEngine;
using Xunit;
using Status = jalriNor.Legion.Routers.Common.DailyBonusProvider.DailyBonusStatus;

namespace Game.Tests
{
    /// <summary>
    /// The data layer on a fresh database in a temporary persistentDataPath.
    /// </summary>
    public class DataTests : GameTest
    {
        [Fact]
        public void GameContextValuesSurviveARestartAndStartAtTheShippedDefaults()
        {
            // Unset string values start as the text "null" or "0", not as empty strings.
            Assert.Equal("null", GameContext.Instance.quest_state);
            Assert.Equal("null", GameContextProvider.GetKvPref<string>("game_install_date"));
            Assert.Equal("0", GameContext.Instance.last_daily_bonus_claimed_date);
            Assert.True(GameContext.Instance.music);
            Assert.Equal(0, GameContext.Instance.die_times);

            GameContext.Instance.cash = 4321;
            GameContext.Instance.tutorialgarage = true;
            GameContext.Instance.quest_state = "1_False_False";
            GameContext.Instance.SetKv("session", 7);
            Restart();

            Assert.Equal(4321, GameContext.Instance.cash);
            Assert.True(GameContext.Instance.tutorialgarage);
            Assert.Equal("1_False_False", GameContext.Instance.quest_state);
            // The named fields come back after Restart, but the SetKv value reads as 0, the int
            // default, so it was not stored.
            Assert.Equal(0, GameContext.Instance.GetKv<int>("session"));
        }


        [Fact]
        public void AConditionCallsBackWhenTheValuesItReadsMakeItTrue()
        {
            var fired = new List<string>();
            // && binds tighter than ||, and the callback gets the key whose change turned the
            // whole condition true.
            var expression = GameContextBoolExpression.Get("overtake_car >= 3 && die_times < 2 || quest_complete == 4");
            expression.StartListening((key, message) => fired.Add(key));

            GameContext.Instance.overtake_car = 2;
            // The condition does not read cash, and an overtake_car of 2 keeps the left side
            // false, so nothing is reported yet.
            GameContext.Instance.cash = 5;
            Assert.Empty(fired);
            GameContext.Instance.overtake_car = 3;
            Assert.Equal(new[] { "overtake_car" }, fired);
            // Raising die_times to 2 turns the condition false without a call; quest_complete 4
            // then makes the right side true and reports its own key.
            GameContext.Instance.die_times = 2;
            GameContext.Instance.quest_complete = 4;
            Assert.Equal(new[] { "overtake_car", "quest_complete" }, fired);

            expression.StopListening(null);
            // After StopListening, changes are no longer reported.
            GameContext.Instance.overtake_car = 9;
            Assert.Equal(2, fired.Count);
        }
    
        [Fact]
        public void ABikeBoughtUpgradedAndPaintedStaysSoAfterARestart()
        {
            MotorParse motors = MotorParse.Singleton;
            // A fresh save owns one bike; bike 1 is bought, upgraded once to level 2, which
            // returns false, and painted with colour 2.
            Assert.Equal(1, motors.ownMotoNum);
            GameGlobalData.Singleton.userMotoIndex = 1;
            Assert.False(motors.curMotor.got);
            motors.SaveCurrentMotoGotData();
            Assert.False(motors.SaveCurrentMotoPowerData());
            motors.curMotor.color.Save(2);
            int power = motors.curMotor.power.Current;
            Restart();

            motors = MotorParse.Singleton;
            Assert.Equal(2, motors.ownMotoNum);
            Assert.Equal(3000, motors.allCashMotoPrice);
            Assert.Equal(2, motors.curMotor.power.Level);
            Assert.Equal(power, motors.curMotor.power.Current);
            // The default colour 0 stays in the list beside the bought 2, and Get returns the one
            // saved.
            Assert.Equal(new[] { 0, 2 }, motors.curMotor.color.colors);
            Assert.Equal(2, motors.curMotor.color.Get());
            Assert.Equal(1, motors.motorInfo[0].power.Level);
            // The upgrades to levels 3, 4 and 5 return false and the one after returns true,
            // leaving power at 72, while bike 0 stays at level 1.
            for (int i = 2; i < 5; i++) Assert.False(motors.SaveCurrentMotoPowerData());
            Assert.True(motors.SaveCurrentMotoPowerData());
            Assert.Equal(72, motors.curMotor.power.Current);
        }

        [Fact]
        public void MissionGettersReadEachModesTable()
        {
            GameGlobalData game = GameGlobalData.Singleton;
            MissionParse missions = MissionParse.Singleton;
            // At mission level 3 the table gives a Combo mission needing 4, in rain, with rewards
            // {1, 3, 0.5}; a score of 3601 earns three stars and 1300 earns none.
            game.userMissionLevel = 3;
            Assert.Equal("Combo", missions.GetCurrentMissionType());
            Assert.Equal(4f, missions.GetCurrentMissionRequirement());
            Assert.Equal(Weather.Rain, missions.GetCurrentMissionWeather().weather);
            Assert.Equal(new[] { 1f, 3f, 0.5f }, missions.GetCurrentMisiionOvertakeReward());
            Assert.Equal(3, missions.GetMissionStarLevelByScore(3601));
            Assert.Equal(0, missions.GetMissionStarLevelByScore(1300));
            // 2500 is a new best for mission 3, so the call returns true, and the last assert
            // reads the score back after Restart.
            Assert.True(missions.SetCurrentMissionBestScore(2500));
            // Reading level 99 gives the Bonus mission and writes the level back, clamped to 44.
            game.userMissionLevel = 99;
            Assert.Equal("Bonus", missions.GetCurrentMissionType());
            Assert.Equal(44, game.userMissionLevel);

            game.gameMode = "POLICE CHASE";
            // Best scores written straight into the parsed list stay in memory: POLICE CHASE still
            // shows 0 stars, and after Restart mission 3 reads 2500, not 99999.
            missions.mMissionParseInfo.ForEach(m => m.bestScore = 99999);
            Assert.Equal(0, missions.GetCurrentMissionStarLevel());
            Assert.Contains("Road", missions.GetCurrentMissionScene());
            Assert.Equal("gold", missions.GetEntrancePrice().currency);
            // Each mode reads its own table: a score of 5001 in POLICE CHASE earns 800, and 4500
            // in ENDLESS earns 600.
            Assert.Equal(800, missions.GetMissionStarBounusByScore(5001).num);
            game.gameMode = "ENDLESS";
            Assert.Equal(new[] { 6000, 4000, 2000 }, missions.GetCurrentMissionStarCondition());
            Assert.Equal(600, missions.GetMissionStarBounusByScore(4500).num);
            game.gameMode = "TIME TRAIL";
            Assert.Equal(new[] { 200, 400, 600 }, missions.GetEntrancePrice().num);
            Assert.Equal("gold", missions.GetMissionStarBounusByScore(4001).currency);
            Assert.Equal(3, missions.GetFreeTime("TIME TRAIL"));
            Restart();

            Assert.Equal(2500, MissionParse.Singleton.GetMissionBestScore(3));
        }

        [Fact]
        public void ExperienceGivesLevelsModeUnlocksAndBikeOffers()
        {
            UserInfoParse user = UserInfoParse.Singleton;
            Assert.Equal(1, user.userLevel);
            // 150 experience at level 1 uses the 100 that level needs and leaves 50 of level 2's
            // 200.
            user.Add(150);
            Assert.True(user.IsLeveled);
            Assert.Equal("YOU HAVE REACHED LEVEL 2!,FUNCTION HAS BEEN UNLOCKED!#MODE#police1.jpg", user.Tip);
            Assert.Equal(50, user.currentLevelExp);
            Assert.Equal(200, user.currentLevelExpMax);
            Assert.Equal(1, user.ModeUnlockIndex);
            Assert.Equal(6, user.UnlockLevel(3));
            // 50 + 200 passes 200, so level 3 follows with a bike-sale Tip; the next 10 brings no
            // new level, and IsLeveled turns false.
            user.Add(200);
            Assert.Equal("YOU HAVE REACHED LEVEL 3!,BIKE READY FOR SALE!#MOTO#moto2_icon#ROADSTER 400", user.Tip);
            user.Add(10);
            Assert.False(user.IsLeveled);
            Restart();

            Assert.Equal(3, UserInfoParse.Singleton.userLevel);
            // BonusCash follows the stored level: 400 at level 3, and 2100 once 1,100,000,000
            // experience reaches the top level.
            Assert.Equal(400, UserInfoParse.Singleton.BonusCash);
            GameGlobalData.Singleton.userExp = 1100000000;
            Assert.True(UserInfoParse.Singleton.IsLevelMax);
            Assert.Equal(2100, UserInfoParse.Singleton.BonusCash);
        }

        [Fact]
        public void TheDailyBonusOpensOneDayAfterTheLastClaimAndStartsOverAfterSeven()
        {
            // Times are in milliseconds, and day holds the 86,400,000 of them in 24 hours.
            const double day = 86400000, start = 1718409600000;
            Assert.True(DailyBonusProvider.Check(start));
            DailyBonusProvider.DailyBonusData data = DailyBonusProvider.StatusGet(start);
            Assert.Equal(new[] { Status.RECEIVE_ENABEL, Status.RECEIVE_DISABEL }, data.slist[0..2]);
            // Each day's slot is open at that day's start; half a day after the claim no slot is
            // open and slot i reads RECEIVED.
            for (int i = 0; i < 7; i++)
            {
                GameGlobalData.Singleton.nowMS = start + i * day;
                Assert.True(DailyBonusProvider.StatusGet(start + i * day).haveEnableReceive);
                DailyBonusProvider.StatusSet(i);
                data = DailyBonusProvider.StatusGet(start + (i + 0.5) * day);
                Assert.False(data.haveEnableReceive);
                Assert.Equal(Status.RECEIVED, data.slist[i]);
            }
            DailyBonusProvider.StatusSet(6);
            Restart();

            // 127 is binary 1111111, one stored bit for each of the seven claimed slots.
            Assert.Equal(127, GameContext.Instance.daily_bonus);
            // A day after the seventh claim the cycle starts over at slot 0.
            DailyBonusProvider.Check(start + 7 * day);
            Assert.Equal(Status.RECEIVE_ENABEL, DailyBonusProvider.StatusGet(start + 7 * day).slist[0]);
            GameContext.Instance.last_daily_bonus_claimed_date = "";
            Assert.Null(DailyBonusProvider.StatusGet(start));
        }

        [Fact]
        public void TheFlashSaleCountsDownFromTheFirstStart()
        {
            const double hour = 3600000, start = 1718409600000;
            double left = 0;
            Assert.True(FlashSaleProvider.FlashSaleCountDown(24 * hour, start, s => left = s));
            // The sale lasts 24 hours from the first call, and the callback gets the seconds left,
            // 86400 at the start.
            Assert.Equal(86400, left);
            Restart();

            // The first start time is stored, so 23 hours later 3600 seconds remain; at exactly 24
            // hours the countdown is over, returns false and accepts a null callback.
            Assert.Equal(start, FlashSaleProvider.GetBaseTime());
            Assert.True(FlashSaleProvider.FlashSaleCountDown(24 * hour, start + 23 * hour, s => left = s));
            Assert.Equal(3600, left);
            Assert.False(FlashSaleProvider.FlashSaleCountDown(24 * hour, start + 24 * hour, null));
        }
    
        [Fact]
        public void AnAchievementIsSavedCompleteWhenItsConditionBecomesTrue()
        {
            // The model is set before each use. Setting overtake_car to 100 while group "0" is
            // watched saves that group's first achievement as complete, but not the second.
            AchivementProvider.SetModel(RouterDefault.ModelIns);
            AchivementProvider.AchievementGroupsCheckStart("0");
            GameContext.Instance.overtake_car = 100;
            Restart();

            AchivementProvider.SetModel(RouterDefault.ModelIns);
            List<AchievementInfo> group = AchivementProvider.AchievementInfoGet("0");
            Assert.True(group[0].isComplete);
            Assert.False(group[1].isComplete);
        }
    }
}
