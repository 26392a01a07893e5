using System;
using System.Collections.Generic;
using System.IO;
using jalriNor.Excel;
using jalriNor.Legion.Routers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The data layer on a fresh database in a temporary persistentDataPath.
    /// </summary>
    public class DataTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "data-tests-" + Guid.NewGuid().ToString("N"));

        public DataTests()
        {
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
            Restart();
        }

        public void Dispose()
        {
            RouterDefault.ModelIns = null;
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
        }

        /// <summary>
        /// A new start of the game: a fresh world and the database opened again.
        /// </summary>
        private static void Restart()
        {
            Engine.Reset();
            RouterDefault.ModelIns = null;
        }

        [Fact]
        public void GameContextValuesSurviveARestartAndStartAtTheShippedDefaults()
        {
            Assert.Equal("null", GameContext.Instance.quest_state);
            Assert.Equal("null", GameContextProviderPref("game_install_date"));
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
            Assert.Equal(0, GameContext.Instance.GetKv<int>("session"));
        }

        private static string GameContextProviderPref(string key)
        {
            return jalriNor.Legion.Routers.Common.GameContextProvider.GetKvPref<string>(key);
        }

        [Fact]
        public void AConditionCallsBackWhenTheValuesItReadsMakeItTrue()
        {
            var fired = new List<string>();
            var expression = GameContextBoolExpression.Get("overtake_car >= 3 && die_times < 2 || quest_complete == 4");
            expression.StartListening((key, message) => fired.Add(key));

            GameContext.Instance.overtake_car = 2;
            GameContext.Instance.cash = 5;
            Assert.Empty(fired);
            GameContext.Instance.overtake_car = 3;
            Assert.Equal(new[] { "overtake_car" }, fired);
            GameContext.Instance.die_times = 2;
            GameContext.Instance.quest_complete = 4;
            Assert.Equal(new[] { "overtake_car", "quest_complete" }, fired);

            expression.StopListening(null);
            GameContext.Instance.overtake_car = 9;
            Assert.Equal(2, fired.Count);
        }
    }
}
