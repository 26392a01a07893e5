using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Does the Unity host's part: makes the first scene's objects, runs frames and carries out the
    /// typed commands (wait, tap, press, key, hold, tilt, screen, quit).
    /// </summary>
    public static class Host
    {
        /// <summary>Starts the game from a clean engine, as the player's first scene does.</summary>
        public static void Boot()
        {
            Engine.Reset();
            Engine.Frame();
        }

        /// <summary>Carries out one command line; returns what it prints (screen) or null.</summary>
        public static string Run(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return null;
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "wait":
                    Engine.Step(float.Parse(arg, CultureInfo.InvariantCulture));
                    return null;
                case "key":
                    Input.PressKey(Key(arg));
                    Engine.Frame();
                    return null;
                case "hold":
                    string[] h = arg.Split(' ');
                    Input.SetKey(Key(h[0]), h.Length > 1 && h[1] == "on");
                    Engine.Frame();
                    return null;
                case "tilt":
                    Input.SetAcceleration(new Vector3(float.Parse(arg, CultureInfo.InvariantCulture), 0f, 0f));
                    return null;
                case "screen":
                    return Screen();
                case "quit":
                    Application.Quit();
                    return null;
                default:
                    return "unknown command: " + words[0];
            }
        }

        private static KeyCode Key(string name)
        {
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }

        /// <summary>What a player would see.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.transform.parent == null))
                sb.AppendLine(go.name);
            return sb.ToString();
        }
    }
}
