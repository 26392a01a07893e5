/*
 * Drives the main menu, garage, upgrade, paint, shop, daily reward and back key through Player
 * commands, and checks the printed screen dump for the expected texts, colours and button states.
 * Most tests write experience, missions, cash and coins into GameContext before booting, so the
 * game starts as a player who has got that far. Each test then acts, and Reboot or Boot opens the
 * database again to show that what was bought, set or claimed was saved. Every test ends by
 * checking that the engine recorded no exceptions.
 */
using System.Globalization;
using galmetra.SDK;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The menu jobs as a player plays them: started like Player, driven with taps and keys, and
    /// checked on screen and after a restart.
    /// </summary>
    public class MenuTests : GameTest
    {
        /// <summary>Boots on a saved state a player who has played that far would have.</summary>
        private static void BootAs(int exp, int missions, int cash, int coin)
        {
            // Written before Boot so the game starts from them as saved progress. The tests derive
            // their expected figures from them: 150 exp is expected to read as Lv.2 with 50/200.
            GameContext.Instance.userexp = exp;
            GameContext.Instance.usermissionindex = missions;
            GameContext.Instance.cash = cash;
            GameContext.Instance.coin = coin;
            Boot();
        }

        /// <summary>
        /// Reads the tint of the shown bike's body_paint material, so the paint tests can tell a
        /// preview, a purchase and a revert apart without the screen dump.
        /// </summary>
        private static Color PaintOfShownBike()
        {
            // Through sharedMaterial this reads the material the renderer holds, not a
            // per-renderer instance.
            return TUSingleton<GarageControllor>.Singleton.curMotor.transform.FindChild("body_paint").GetComponent<Renderer>().sharedMaterial.GetColor("_MainTint");
        }

        [Fact]
        public void MainMenuShowsTheTopBarAndLocksAndPopsTheDailyRewardOnceOnALaterStart()
        {
            // A first start shows the garage and upgrade buttons switched off and no daily reward
            // popup. Tapping the locked buttons leaves the menu on MAIN.
            Boot();
            string screen = Run("screen");
            Assert.Contains("level \"Lv.1\"", screen);
            Assert.Contains("main_garage_button <white> [button off]", screen);
            Assert.Contains("main_upgrade_button <white> [button off]", screen);
            Assert.Contains("main_daily_button [button]", screen);
            Assert.Contains("main_flashSale_button [button]", screen);
            Assert.Contains("main_play_button <yellow> [button]", screen);
            Assert.DoesNotContain("[meiridenglupanel]", Run("screen"));
            Run("tap main_garage_button\nwait 1\ntap main_upgrade_button\nwait 1");
            Assert.Contains("modename_txt \"MAIN\"", Run("screen"));

            // 150 exp with one mission done makes a later start, so the daily reward is open over
            // the menu. 150 exp shows as Lv.2 with 50 of 200, which means the first level took
            // 100.
            BootAs(150, 1, 1000, 10);
            screen = Run("screen");
            // A positive nowMS shows that the boot set a server time.
            Assert.True(GameGlobalData.Singleton.nowMS > 0);
            Assert.Contains("[meiridenglupanel]", screen);
            Assert.Contains("level \"Lv.2\"", screen);
            Assert.Contains("exp2 \"50/200\"", screen);
            // The first Escape closes the daily reward. The flash sale opens after it, and the
            // second Escape closes that. With a mission done, the garage and upgrade buttons are
            // now live.
            Run("key Escape\nwait 1\nkey Escape\nwait 1");
            screen = Run("screen");
            Assert.Contains("main_garage_button <white> [button]", screen);
            Assert.Contains("main_upgrade_button <white> [button]", screen);

            // The server time is read the same on a phone whose decimal separator is a comma.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // GetServerTime takes seconds as text. now/1000 + 5.5 written with a dot must move
            // nowMS on by exactly 5500 ms while the current culture is German, where the dot is a
            // group separator. The old culture is put back before the assert.
            double now = GameGlobalData.Singleton.nowMS;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            UnityHandler.singlton.GetServerTime((now / 1000 + 5.5).ToString(CultureInfo.InvariantCulture));
            CultureInfo.CurrentCulture = culture;
            Assert.Equal(now + 5500, GameGlobalData.Singleton.nowMS, 1);
            // A server time 5.5 s later is still the same day, so a further second must not pop
            // the claimed reward up again.
            Engine.Step(1f);
            Assert.DoesNotContain("[meiridenglupanel]", Run("screen"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void GarageBrowsesAndBuysBikesForCashAndCoinsAndOpensTheShopWhenShort()
        {
            // With 5000 cash and 100 coins, one arrow right shows ROADSTER 400 at 3000 cash. Its
            // power of 36 out of 72 is drawn as a half-full green bar.
            BootAs(150, 0, 5000, 100);
            Run("tap main_garage_button\nwait 1\ntap garage_arrow_right\nwait 1");
            string screen = Run("screen");
            Assert.Contains("bikename_txt \"ROADSTER 400\"", screen);
            Assert.Contains("rank_txt \"150/216\"", screen);
            Assert.Contains("garage_power_value \"36/72\"", screen);
            Assert.Contains("garage_power_green <green 50%>", screen);
            Assert.Contains("garage_cash_button2 <icon_cash>", screen);
            Assert.Contains("garage_cash_number \"3000\"", screen);

            // A bike with both prices is paid in cash alone.
            TUSingleton<MotorParse>.Singleton.curMotor.priceC[1] = 5;
            // Buying ROADSTER 400 takes 3000 of the 5000 cash and none of the coins, even with the
            // coin price set. The next bike is priced in coins.
            Run("tap garage_purchase\nwait 1\ntap garage_arrow_right\nwait 1");
            Assert.Contains("garage_cash_button2 <icon_gold>", Run("screen"));
            // The coin bike takes 60 of the 100 coins, leaving the 40 asserted below. The third
            // bike can't be paid from what is left, so purchase opens the shop page instead of
            // buying.
            Run("tap garage_purchase\nwait 1\ntap garage_arrow_right\nwait 1\ntap garage_purchase\nwait 1");
            screen = Run("screen");
            Assert.Contains("[chongzhipanel]", screen);
            Assert.Contains("cash_txt \"2000\"", screen);
            Assert.Contains("gold_txt \"40\"", screen);
            Assert.Contains("che \"3/4\"", screen);
            Assert.Contains("zongjia \"3000\"", screen);

            // After the reboot the counts come back from the database.
            Reboot();
            screen = Run("screen");
            Assert.Contains("che \"3/4\"", screen);
            Assert.Contains("renwu \"0/45\"", screen);
            Assert.Contains("deifen \"0\"", screen);
            // Going back left to ROADSTER 400 shows no purchase button, because it is now owned.
            Run("tap main_garage_button\nwait 1\ntap garage_arrow_left\nwait 1");
            screen = Run("screen");
            Assert.Contains("bikename_txt \"ROADSTER 400\"", screen);
            Assert.DoesNotContain("garage_purchase", screen);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void UpgradeRaisesAStatForCashUpToMaxAndOpensTheShopWhenShort()
        {
            // With no exp but one mission done, upgrade is open. The first power upgrade costs 300
            // (1500 to 1200) and shows power at 36 of 60 and level 2.
            BootAs(0, 1, 1500, 10);
            Run("tap main_upgrade_button\nwait 1\ntap upgrade_buttons/upgrade_power\nwait 1");
            string screen = Run("screen");
            Assert.Contains("cash_txt \"1200\"", screen);
            Assert.Contains("rank_txt \"RANK:105/158\"", screen);
            Assert.Contains("upgrade_power_value \"36/60\"", screen);
            Assert.Contains("upgrade_power_lv_txt \"LV.[FFFF00]2[-]\"", screen);

            // Four more taps reach the power maximum of 60, so the button turns off and reads MAX.
            // With the cash spent, a handling upgrade can only open the shop.
            for (int i = 0; i < 4; i++) Run("tap upgrade_buttons/upgrade_power\nwait 1");
            screen = Run("screen");
            Assert.Contains("upgrade_power [button off]", screen);
            Assert.Contains("upgrade_power/upgrade_cash_txt \"MAX\"", screen);
            Assert.Contains("upgrade_power_value \"60/60\"", screen);
            Run("tap upgrade_buttons/upgrade_handing\nwait 1");
            Assert.Contains("[chongzhipanel]", Run("screen"));

            // Cash 0 after the reboot means the five power upgrades cost the whole 1500. Handling
            // stayed at level 1.
            Reboot();
            Run("tap main_upgrade_button\nwait 1");
            screen = Run("screen");
            Assert.Contains("cash_txt \"0\"", screen);
            Assert.Contains("upgrade_power/upgrade_cash_txt \"MAX\"", screen);
            Assert.Contains("upgrade_handing_lv_txt \"LV.[FFFF00]1[-]\"", screen);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void PaintPreviewsBuysAndSetsColoursAndRevertsAnUnboughtPreview()
        {
            // With 1000 cash, tapping swatch color_3 only previews it: it is marked, priced at 300
            // and painted on the bike. Backing out restores the saved paint.
            BootAs(0, 1, 1000, 10);
            Run("tap main_upgrade_button\nwait 1\ntap buttons/color_arrow\nwait 1");
            Color saved = PaintOfShownBike();
            Run("tap color_colors/color_3\nwait 1");
            string screen = Run("screen");
            Assert.Contains("color_3/color_selected <selected>", screen);
            Assert.Contains("color_cash_number \"300\"", screen);
            Color yellow = PaintOfShownBike();
            Assert.NotEqual(saved, yellow);
            Run("tap tongyong_top/back\nwait 1");
            Assert.Equal(saved, PaintOfShownBike());

            // Buying color_3 charges 300 (1000 to 700), and its price then reads SET.
            Run("tap buttons/color_arrow\nwait 1\ntap color_colors/color_3\nwait 1\ntap color_purchase\nwait 1");
            screen = Run("screen");
            Assert.Contains("cash_txt \"700\"", screen);
            Assert.Contains("color_cash_number \"SET\"", screen);
            // Choosing color_0 and pressing purchase leaves 700, so a colour already owned is only
            // set.
            Run("tap color_colors/color_0\nwait 1\ntap color_purchase\nwait 1");
            Assert.Contains("cash_txt \"700\"", Run("screen"));

            // After the reboot the bike shows the colour last set. Setting the owned color_3 again
            // costs nothing, and it stays on the bike after leaving the page.
            Reboot();
            Assert.Equal(saved, PaintOfShownBike());
            Run("tap main_upgrade_button\nwait 1\ntap buttons/color_arrow\nwait 1");
            Assert.Contains("color_0/color_selected <selected>", Run("screen"));
            Run("tap color_colors/color_3\nwait 1\ntap color_purchase\nwait 1\ntap tongyong_top/back\nwait 1");
            Assert.Contains("cash_txt \"700\"", Run("screen"));
            Assert.Equal(yellow, PaintOfShownBike());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void APreviewAfterAColourPurchaseIsRevertedAndATappedSwatchStaysMarked()
        {
            // color_3 is bought and set first. Tapping color_5 twice still only previews it, and
            // the mark stays on color_5 rather than toggling off.
            BootAs(0, 1, 1000, 10);
            Run("tap main_upgrade_button\nwait 1\ntap buttons/color_arrow\nwait 1\ntap color_colors/color_3\nwait 1\ntap color_purchase\nwait 1");
            Color bought = PaintOfShownBike();
            Run("tap color_colors/color_5\nwait 1\ntap color_colors/color_5\nwait 1");
            Assert.Contains("color_5/color_selected <selected>", Run("screen"));
            Assert.NotEqual(bought, PaintOfShownBike());
            // Leaving the page goes back to the bought colour, not to the paint from before the
            // purchase.
            Run("tap tongyong_top/back\nwait 1");
            Assert.Equal(bought, PaintOfShownBike());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ShopListsTheTablePacksAndOnlyAPurchaseResultAddsOne()
        {
            // A fresh start has 10 coins. The shop opens on the cash packs, and the coin tab
            // replaces them with coin packs such as 120 coins for $9.99.
            Boot();
            Run("tap tongyong_top/cash\nwait 1");
            string screen = Run("screen");
            Assert.Contains("chongzhi_cash0/chongzhi_cash_num \"1000\"", screen);
            Assert.Contains("chongzhi_cash5/chongzhi_cash_price \"$99.99\"", screen);
            Run("tap chongzhi_coin_choose\nwait 1");
            screen = Run("screen");
            Assert.Contains("chongzhi_coin2/chongzhi_coin_num \"120\"", screen);
            Assert.Contains("chongzhi_coin2/chongzhi_coin_price \"$9.99\"", screen);
            Assert.DoesNotContain("chongzhi_cash0", screen);

            // Tapping a pack and waiting adds nothing. Coins change only when PurchaseSuccess
            // reports a result, which adds the pack's 120 to make 130 after a frame.
            Run("tap chongzhi_coin2\nwait 3");
            Assert.Contains("gold_txt \"10\"", Run("screen"));
            UnityHandler.singlton.PurchaseSuccess("8");
            Engine.Frame();
            Assert.Contains("gold_txt \"130\"", Run("screen"));

            // Boot opens the database again, so 130 shows that the coins were saved.
            Boot();
            Assert.Contains("gold_txt \"130\"", Run("screen"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void DailyRewardPaysTheClaimableDayOnceAndTheNextAfterADay()
        {
            // On a fresh start day 1 is claimable and reads TODAY. Day 7 shows 5.
            Boot();
            Run("tap main_daily_button\nwait 1");
            string screen = Run("screen");
            Assert.Contains("meiridenglu_day1/meiridenglu_day \"TODAY\"", screen);
            Assert.Contains("meiridenglu_day7/meiridenglu_day \"DAY 7\"", screen);
            Assert.Contains("meiridenglu_day7/meiridenglu_number_bg/meiridenglu_number \"5\"", screen);
            // Claiming pays 200 on day 1 (1000 to 1200), switches the button off and ticks day 1
            // only. Tapping a later day pays nothing.
            Run("tap meiridenglu_get\nwait 1\ntap main_daily_button\nwait 1");
            screen = Run("screen");
            Assert.Contains("cash_txt \"1200\"", screen);
            Assert.Contains("meiridenglu_get <white> [button off]", screen);
            Assert.Contains("meiridenglu_day1/meiridenglu_ok_bg <icon_ok>", screen);
            Assert.DoesNotContain("meiridenglu_day2/meiridenglu_ok_bg", screen);
            Run("tap meiridenglu_day2\nwait 1");
            Assert.Contains("cash_txt \"1200\"", Run("screen"));

            // A second boot on the same day shows no popup. Moving the server time on by 86400 s
            // makes day 2 claimable, and it pays 300 (1200 to 1500).
            Boot();
            Assert.DoesNotContain("[meiridenglupanel]", Run("screen"));
            UnityHandler.singlton.GetServerTime((GameGlobalData.Singleton.nowMS / 1000 + 86400).ToString(CultureInfo.InvariantCulture));
            Run("wait 1\ntap main_daily_button\nwait 1");
            Assert.Contains("meiridenglu_day2/meiridenglu_day \"TODAY\"", Run("screen"));
            Run("tap meiridenglu_get\nwait 1");
            Assert.Contains("cash_txt \"1500\"", Run("screen"));

            // A claim dated days after now leaves no day to claim.
            GameContext.Instance.last_daily_bonus_claimed_date = (GameGlobalData.Singleton.nowMS + 3 * 86400000.0).ToString(CultureInfo.InvariantCulture);
            // A last claim three days (3 × 86400000 ms) after now leaves no day to claim: day 1
            // reads DAY 1 again and the button is off.
            screen = Run("tap main_daily_button\nwait 1\nscreen");
            Assert.Contains("meiridenglu_day1/meiridenglu_day \"DAY 1\"", screen);
            Assert.Contains("meiridenglu_get <white> [button off]", screen);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void BackKeyClosesTheTopPageAndOnTheMainMenuAsksToExit()
        {
            // Escape from the garage goes back to the main panel. On the main panel Escape opens
            // the exit panel, where "no" closes it.
            BootAs(150, 0, 1000, 10);
            Run("tap main_garage_button\nwait 1\nkey Escape\nwait 1");
            string screen = Run("screen");
            Assert.Contains("[mainpanel]", screen);
            Assert.DoesNotContain("[garagepanel]", screen);

            Run("key Escape\nwait 1\ntap button/no\nwait 1");
            Assert.DoesNotContain("[exitpanel]", Run("screen"));
            Run("key Escape\nwait 1");
            Assert.Contains("[exitpanel]", Run("screen"));
            // HasQuit stays false while the exit panel is up, and only the yes button sets it.
            Assert.False(Application.HasQuit);
            Run("tap button/yes");
            Assert.True(Application.HasQuit);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
