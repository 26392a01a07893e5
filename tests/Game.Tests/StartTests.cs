/*
 * Boots the game from a fresh state and steps simulated time, checking the rendered screen text
 * first for the loading panel and then for the landing page's contents.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void TheStartLoadsToTheMainMenuWithTheTopBar()
        {
            Restart();
            Player.Host.Boot();
            Engine.Step(2f);
            Assert.Contains("[loadingpanel]", Run("screen"));

            // Six simulated seconds in total, by when the loading panel must be gone and no
            // exception may have been recorded.
            Engine.Step(4f);
            string screen = Run("screen");
            Assert.DoesNotContain("[loadingpanel]", screen);
            Assert.True(TTUIPage.GetPageInstance<MainPage>().isActive() || TTUIPage.GetPageInstance<DailyRewardPage>().isActive());
            Assert.Contains("level \"Lv.1\"", screen);
            Assert.Contains("cash_txt \"1000\"", screen);
            Assert.Contains("gold_txt \"10\"", screen);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
