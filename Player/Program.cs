/*
 * Boots the host, then reads one command per line from standard input until input ends or the game
 * quits, writing whatever Run returns.
 */
using System;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main()
        {
            Host.Boot();
            string line;
            while (!Application.HasQuit && (line = Console.ReadLine()) != null)
            {
                string output = Host.Run(line);
                if (output != null) Console.Write(output);
            }
            return 0;
        }
    }
}
