/*
 * Covers the flash sale, settings, mode select, quests, career pages and the free or paid mode
 * dialog, each booted like Player and driven with taps and the screen dump. Most tests then check
 * again after Boot or Reboot opens the database afresh. Several move time instead of waiting it
 * out: they pass a later server time to UnityHandler, backdate the dates saved in GameContext, or
 * sleep the thread while a countdown runs out. Seconds formats a DateTime as the seconds text that
 * the saved mode dates take. Playing tells whether the game scene has switched to play.
 */
using System;
using System.Linq;
using jalriNor.Excel;
using jalriNor.Legion.Routers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The flash sale, settings, mode select, quests, career and mode dialog as a player plays them,
    /// as a new user and again after a restart.
    /// </summary>
    public class ModeTests : GameTest
    {
        private static string Seconds(DateTime at)
        {
            return wh.Utility.TimeUtility.DateTimeToSeconds(at).ToString();
        }

        private static bool Playing()
        {
            return GameSceneManager.Singleton.curScene == GameSceneManager.SceneType.Playing;
        }

        [Fact]
        public void TheFlashSaleShowsItsOfferAndCountdownAndBuyingGoesToBillingUnpaid()
        {
            // A fresh start's flash sale runs for a day, so its countdown reads 23:59 both on the
            // menu button and on the page. It offers SPORT 600 for $2.99 instead of $9.99.
            Boot();
            string screen = Run("tap main_flashSale_button\nwait 1\nscreen");
            Assert.Contains("main_flashSale_button_txt \"[FFFFFF]23:59:", screen);
            Assert.Contains("xianshitegou_time_limit \"PROME ENDS IN [422312]23:59:", screen);
            Assert.Contains("xianshitegou1/xianshitegou_num \"SPORT 600 X1\"", screen);
            Assert.Contains("xianshitegou_not_just \"NOT $9.99\"", screen);
            Assert.Contains("xianshitegou_lto_price \"JUST $2.99\"", screen);

            // Purchase only hands off to billing: the page stays open, the offer is not finished
            // and bike 2 is not owned, because no purchase result is reported.
            Run("tap xianshitegou_purchase_button\nwait 1");
            Assert.True(TTUIPage.GetPageInstance<FlashSalePage>().isActive());
            Assert.False(RouterDefault.ModelIns.SelectAll<LTOInfo>()[0].finish);
            Assert.False(TUSingleton<MotorParse>.Singleton.motorInfo[2].got);
            Assert.Empty(Engine.Exceptions);

            // The next day (server time) the second offer is live, counted from the saved first
            // start, and pops up when the daily reward is closed.
            double install = double.Parse(GameContext.Instance.GetKvPref<string>("game_install_date"));
            Boot();
            galmetra.SDK.UnityHandler.singlton.GetServerTime(((install + 25 * 3600000.0) / 1000).ToString());
            // Back closes the daily reward, and the flash sale that follows shows the second
            // offer's items and none of the first's.
            screen = Run("tap tongyong_top/back\nwait 1\nscreen");
            Assert.Contains("xianshitegou0/xianshitegou_num \"X20000\"", screen);
            Assert.Contains("xianshitegou2/xianshitegou_icon <icon_gold6>", screen);
            Assert.DoesNotContain("xianshitegou1/", screen);
            Assert.Contains("xianshitegou_time_limit \"PROME ENDS IN [422312]22:59:", screen);
            Assert.Contains("main_flashSale_button_txt \"[FFFFFF]22:59:", screen);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void SettingsAreSavedAndShownAgainAfterARestartAndCreditsOpen()
        {
            // By default choice 1 is selected for steering and for music.
            Boot();
            string screen = Run("tap tongyong_top/set\nwait 1\nscreen");
            Assert.Contains("setting_steering/setting_choose_bg/setting_choose_button1 <yellow> [button off]", screen);
            Assert.Contains("setting_music/setting_choose_bg/setting_choose_button1 <red> [button off]", screen);
            // Picks steering 2, throttle 1, music 2 and notify 2. The later asserts show these are
            // saved without any confirm.
            Run("tap setting_steering/setting_choose_bg/setting_choose_button2\ntap setting_throttle/setting_choose_bg/setting_choose_button1\n" +
                "tap setting_music/setting_choose_bg/setting_choose_button2\ntap setting_notify/setting_choose_bg/setting_choose_button2");

            // After the reboot the choices are marked again. They read back as Button steering,
            // Auto throttle, music off with audio muted, and notification 0.
            Reboot();
            screen = Run("tap tongyong_top/set\nwait 1\nscreen");
            Assert.Contains("modename_txt \"SETTING\"", screen);
            Assert.True(TTUIRoot.Instance.audio.mute);
            Assert.Contains("setting_steering/setting_choose_bg/setting_choose_button2 <yellow> [button off]", screen);
            Assert.Contains("setting_throttle/setting_choose_bg/setting_choose_button1 <yellow> [button off]", screen);
            Assert.Contains("setting_music/setting_choose_bg/setting_choose_button2 <red> [button off]", screen);
            Assert.Contains("setting_notify/setting_choose_bg/setting_choose_button2 <yellow> [button off]", screen);
            Assert.Equal("Button", GameContext.Instance.steer);
            Assert.Equal("Auto", GameContext.Instance.throttle);
            Assert.False(GameContext.Instance.music);
            Assert.Equal(0, GameContext.Instance.notification);

            // setting_ok leads on to the credits page.
            screen = Run("tap setting_ok\nwait 1\nscreen");
            Assert.Contains("[credits]", screen);
            Assert.Contains("modename_txt \"CREDITES\"", screen);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void LockedModesShowTheLevelTheyNeedAndTheQuestButtonOpensTheQuests()
        {
            // On a fresh start only career is open. Police, endless and time trial show the levels
            // they need: 2, 4 and 6. Tapping locked police opens no dialog.
            Boot();
            string screen = Run("tap main_play_button\nwait 1\nscreen");
            Assert.Contains("mode_mode/mode_career [button]", screen);
            Assert.Contains("mode_mode/mode_police [button off]", screen);
            Assert.Contains("mode_police_lock_txt \"NEED LV 2\"", screen);
            Assert.Contains("mode_endless_lock_txt \"NEED LV 4\"", screen);
            Assert.Contains("mode_time_lock_txt \"NEED LV 6\"", screen);
            Run("tap mode_police\nwait 1");
            Assert.Null(TTUIPage.GetPageInstance<ModeDailogPage>());

            // The quest button on the mode page opens the quest list, including quest3's mission
            // text.
            screen = Run("tap mode_quest\nwait 1\nscreen");
            Assert.Contains("modename_txt \"QUEST\"", screen);
            Assert.Contains("quest_quests/quest3/quest_mission1/quest_mission1_txt", screen);

            // 1500 exp unlocks every mode, so no NEED LV text is left. Police shows a free badge
            // and time trial a new badge. Tapping time trial opens its dialog and sets the game
            // mode string.
            GameContext.Instance.userexp = 1500;
            GameContext.Instance.modeindex = 1;
            Reboot();
            screen = Run("tap main_play_button\nwait 1\nscreen");
            Assert.Contains("mode_police/mode_police_new <free>", screen);
            Assert.Contains("mode_mode/mode_time [button]", screen);
            Assert.Contains("mode_time/mode_time_new <iconnew>", screen);
            Assert.DoesNotContain("NEED LV", screen);
            screen = Run("tap mode_time\nwait 1\nscreen");
            Assert.Contains("mode_txt \"TIME TRIAL:\"", screen);
            Assert.Equal("TIME TRAIL", GameGlobalData.Singleton.gameMode);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ACompletedQuestShowsItsBannerAndItsRewardIsClaimedOnce()
        {
            // One mission done, and quest 3 placed first with both flags false, so the first
            // upgrade completes it.
            GameContext.Instance.usermissionindex = 1;
            GameContext.Instance.quest_state = "3_False_False,0_False_False,1_False_False,2_False_False";
            Boot();
            // Half a second after the power upgrade the MECHANIC banner is up. Three seconds later
            // the tip panel is gone.
            string screen = Run("tap main_upgrade_button\nwait 1\ntap upgrade_buttons/upgrade_power\nwait 0.5\nscreen");
            Assert.Contains("quest/quest/quest_name \"MECHANIC\"", screen);
            Assert.DoesNotContain("[questtippanel]", Run("wait 3\nscreen"));

            // The completed quest's get button is live with a 400 cash reward. The next quest's
            // button is grey and off.
            screen = Run("tap tongyong_top/back\nwait 1\ntap main_play_button\nwait 1\ntap mode_quest\nwait 1\nscreen");
            Assert.Contains("quest0/quest_get_button <yellow> [button]", screen);
            Assert.Contains("quest0/quest_bonus1/quest_cashnum1 \"400\"", screen);
            Assert.Contains("quest1/quest_get_button <downdigrey> [button off]", screen);
            // Two taps pay once: 1000 at the start, minus 300 for the upgrade, plus 400 gives
            // 1100.
            Run("tap quest0/quest_get_button\nwait 1\ntap quest0/quest_get_button\nwait 1");
            Assert.Equal(1000 - 300 + 400, GameContext.Instance.cash);

            // After the reboot the claimed quest has no button at all, Run reports nothing to tap,
            // and cash stays at 1100.
            Reboot();
            screen = Run("tap main_play_button\nwait 1\ntap mode_quest\nwait 1\nscreen");
            Assert.DoesNotContain("quest0/quest_get_button", screen);
            Assert.Equal("nothing to tap at quest0/quest_get_button\n", Run("tap quest0/quest_get_button"));
            Assert.Equal(1100, GameContext.Instance.cash);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void FourQuestsAreDrawnAndANewDaysDrawIsNotCompletedByTheOldConditions()
        {
            // Boot draws four quests with distinct ids, each saved as id_False_False.
            Boot();
            string[] drawn = GameContext.Instance.quest_state.Split(',');
            Assert.Equal(4, drawn.Length);
            Assert.Equal(4, drawn.Select(q => q.Split('_')[0]).Distinct().Count());
            Assert.All(drawn, q => Assert.EndsWith("_False_False", q));

            // With quest 3 first, a trip home followed by upgrade_times 1 flips its first flag,
            // giving 3_True_False.
            GameContext.Instance.quest_state = "3_False_False,0_False_False,1_False_False,2_False_False";
            UICommon.Singleton.HomeBtnCallback(0);
            Engine.Step(6f);
            GameContext.Instance.upgrade_times = 1;
            Assert.Equal("3_True_False", GameContext.Instance.quest_state.Split(',')[0]);

            // last_login_date two days back, in milliseconds, makes the next trip home a new day,
            // and the quests are drawn again with every flag false.
            GameContext.Instance.last_login_date = wh.Utility.TimeUtility.DateTimeToMS(DateTime.Now.AddDays(-2)).ToString();
            UICommon.Singleton.HomeBtnCallback(0);
            Engine.Step(6f);
            Assert.All(GameContext.Instance.quest_state.Split(','), q => Assert.EndsWith("_False_False", q));
            // After the 6 s and 30 s steps, login_time is expected between 30 and 36. Setting
            // upgrade_times to 1 again then completes a quest only if its id is 3, so the new draw
            // is judged on its own conditions.
            Engine.Step(30f);
            Assert.InRange(GameContext.Instance.login_time, 30, 36);
            GameContext.Instance.upgrade_times = 1;
            Assert.All(GameContext.Instance.quest_state.Split(','), q => Assert.Equal(q.StartsWith("3_"), q.Contains("_True_")));
        }

        [Fact]
        public void CareerPagesShowStagesSwipeAndOpenTheMissionOfAnUnlockedStage()
        {
            // The first career page shows stage 0 as current, stage 1 grey and stage 3 with rain,
            // and page dot 1 is lit.
            Boot();
            string screen = Run("tap main_play_button\nwait 1\ntap mode_career\nwait 1\nscreen");
            Assert.Contains("career0/career_0/career_bg <careerspecial>", screen);
            Assert.Contains("career0/career_1/career_bg <careergery>", screen);
            Assert.Contains("career0/career_3/career_tianqi_bg <icon_rain>", screen);
            Assert.Contains("career0/career_0/career_txt \"level.1\"", screen);
            Assert.Contains("career/page/1 <icon_tip1>", screen);
            // Dragging from x 900 to 300 swipes to page 2 without opening a mission. The page
            // anchor moves to an x offset of -1.
            screen = Run("press career0/career_0 on 900 360\npress career0/career_0 off 300 360\nwait 1\nscreen");
            Assert.Contains("career/page/2 <icon_tip1>", screen);
            Assert.DoesNotContain("[missionpanel]", screen);
            Assert.Equal(-1f, TTUIRoot.Instance.transform.Find("careerpanel(Clone)/career/career").GetComponent<UIAnchor>().relativeOffset.x, 3);
            // Dragging back from 300 to 900 returns to page 1. Tapping the grey stage 1 opens
            // nothing.
            screen = Run("press career/career1 on 300 360\npress career/career1 off 900 360\nwait 1\ntap career0/career_1\nwait 1\nscreen");
            Assert.Contains("career/page/1 <icon_tip1>", screen);
            Assert.DoesNotContain("[missionpanel]", screen);

            // Stage 0's mission needs rank 100 and the bike has 100, shown in green. Start
            // therefore enters play in career mode at mission level 0.
            screen = Run("tap career0/career_0\nwait 1\nscreen");
            Assert.Contains("mission/mission_txt \"RIDE 2 KM, EACH KM IN 45 S\"", screen);
            Assert.Contains("bonus/bonus_txt1 \"200\"", screen);
            Assert.Contains("bestscore_txt \"BEST SCORE:0\"", screen);
            Assert.Contains("mission_mid_star1/need_txt \"GET 1000 SCORES\"", screen);
            Assert.Contains("need_txt \"[4A4A4A]RANK NEED:[-][00FF00]100[-]/[FFFFFF]100[-]\"", screen);
            Run("tap mission_down/start");
            Assert.Empty(Engine.Exceptions);
            Assert.True(Playing());
            Assert.Equal("CAREER", GameGlobalData.Singleton.gameMode);
            Assert.Equal(0, GameGlobalData.Singleton.userMissionLevel);

            // usermissionindex 10, with 2500 saved as mission 0's high score through the model.
            // After the reboot stage 0 shows two of three stars, and the current stage moves to
            // page 2, which is the page shown.
            GameContext.Instance.usermissionindex = 10;
            MissionInfo first = RouterDefault.ModelIns.SelectAll<MissionInfo>()[0];
            first.HighScore = 2500;
            RouterDefault.ModelIns.Update<MissionInfo>(first);
            Reboot();
            screen = Run("tap main_play_button\nwait 1\ntap mode_career\nwait 1\nscreen");
            Assert.Contains("career0/career_0/career_bg <career>", screen);
            Assert.Contains("career0/career_0/career_star_bg2 <icon_starb2>", screen);
            Assert.Contains("career0/career_0/career_star_bg3 <icon_stargrey>", screen);
            Assert.Contains("career1/career_1/career_bg <careerspecial>", screen);
            Assert.Contains("career/page/2 <icon_tip1>", screen);
            Assert.Contains("career/page/5 <icon_tip>", screen);
            // That page's first stage needs rank 145 against the bike's 100, shown in red. It
            // offers upgrade in place of start, and upgrade opens the upgrade page.
            screen = Run("tap career1/career_0\nwait 1\nscreen");
            Assert.Contains("need_txt \"[4A4A4A]RANK NEED:[-][FF0000]100[-]/[FFFFFF]145[-]\"", screen);
            Assert.Contains("mission_down/upgrade [button]", screen);
            Assert.DoesNotContain("mission_down/start", screen);
            Assert.Contains("modename_txt \"UPGRADE\"", Run("tap mission_down/upgrade\nwait 1\nscreen"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheModeDialogStartsFreeOnceThenForCoinsOrCashWithTheNextFreeCountdown()
        {
            // 1500 exp unlocks police. An endless_date of now is why endless costs cash further
            // down.
            GameContext.Instance.userexp = 1500;
            GameContext.Instance.endless_date = Seconds(DateTime.Now);
            Boot();
            // The police dialog lists the star goals and cash rewards. Never played, it is FREE
            // with no countdown, and starting it spends none of the 10 coins.
            string screen = Run("tap main_play_button\nwait 1\ntap mode_police\nwait 1\nscreen");
            Assert.Contains("mode_txt \"POLICE:\"", screen);
            Assert.Contains("star/star3/txt \"SCORE > 5000\"", screen);
            Assert.Contains("star/star3/cash_txt \"800\"", screen);
            Assert.Contains("star1/cash_pic <icon_buck1>", screen);
            Assert.Contains("cash_free \"FREE\"", screen);
            Assert.DoesNotContain("NEXT FREE IN", screen);
            Run("tap window/start");
            Assert.Empty(Engine.Exceptions);
            Assert.True(Playing());
            Assert.Equal("POLICE CHASE", GameGlobalData.Singleton.gameMode);
            Assert.Equal(10, GameContext.Instance.coin);

            // Opened again after the free run, it costs 2 coins and the next free run is just
            // under two hours away. Starting takes 10 coins to 8 and counts one play.
            Reboot();
            screen = Run("tap main_play_button\nwait 1\ntap mode_police\nwait 1\nscreen");
            Assert.Contains("start1/cash_txt \"2\"", screen);
            Assert.Contains("start1/cash_icon <icon_gold>", screen);
            Assert.Contains("freetime_txt \"NEXT FREE IN: 01:59:", screen);
            Run("tap window/start");
            Assert.True(Playing());
            Assert.Equal(8, GameContext.Instance.coin);
            Assert.Equal(1, GameContext.Instance.police_chase_playtimes);

            // Endless, dated now, costs 300 cash: 1000 to 700.
            Reboot();
            screen = Run("tap main_play_button\nwait 1\ntap mode_endless\nwait 1\nscreen");
            Assert.Contains("mode_txt \"ENDLESS:\"", screen);
            Assert.Contains("start1/cash_txt \"300\"", screen);
            Assert.Contains("start1/cash_icon <icon_cash>", screen);
            Run("tap window/start");
            Assert.True(Playing());
            Assert.Equal(700, GameContext.Instance.cash);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheModeDialogTurnsFreeWhenTheCountdownRunsOutWhileItIsOpen()
        {
            // A police_chase_date two hours before a moment 5 s ahead puts the next free run 5 s
            // away.
            GameContext.Instance.userexp = 1500;
            DateTime free = DateTime.Now.AddSeconds(5);
            GameContext.Instance.police_chase_date = Seconds(free.AddHours(-2));
            Boot();
            // The dialog counts down from 00:00:0 and prices the run at 2 coins.
            string screen = Run("tap main_play_button\nwait 1\ntap mode_police\nwait 0.1\nscreen");
            Assert.Contains("freetime_txt \"NEXT FREE IN: 00:00:0", screen);
            Assert.Contains("start1/cash_txt \"2\"", screen);
            // The countdown is measured against the real clock, so the thread sleeps to 0.2 s past
            // that moment before the next wait.
            System.Threading.Thread.Sleep(free - DateTime.Now + TimeSpan.FromSeconds(0.2));
            screen = Run("wait 5\nscreen");
            // The open dialog turns FREE by itself, and starting keeps all 10 coins.
            Assert.Contains("cash_free \"FREE\"", screen);
            Run("tap window/start");
            Assert.True(Playing());
            Assert.Equal(10, GameContext.Instance.coin);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
