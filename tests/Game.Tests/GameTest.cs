using System;
using System.IO;
using jalriNor.Legion.Routers;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// A game on a fresh database in a temporary persistentDataPath, started as Player starts it.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
            Restart();
        }

        public void Dispose()
        {
            Restart();
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
            Directory.Delete(folder, true);
        }

        /// <summary>A new process as far as the game can tell: a fresh world, no pages, the database opened again.</summary>
        protected static void Restart()
        {
            Engine.Reset();
            TTUIPage.CloseAllPage();
            RouterDefault.ModelIns = null;
        }

        /// <summary>Starts the game like Player and waits until the main menu is up.</summary>
        protected static void Boot()
        {
            Restart();
            Player.Host.Boot();
            Engine.Step(6f);
        }

        /// <summary>A later start: the daily reward pops up, and on closing it the flash sale; both are closed with back.</summary>
        protected static void Reboot()
        {
            Boot();
            Run("key Escape\nwait 1\nkey Escape\nwait 1");
        }

        /// <summary>Runs Player commands (one a line); returns what they print.</summary>
        protected static string Run(string commands)
        {
            string output = "";
            foreach (string line in commands.Split('\n')) output += Player.Host.Run(line);
            return output;
        }
    }
}
