// Stand-in for RAGE Plugin Hook's SDK (the game and the hook can't run here): the game's clock, its
// notifications and log, and the printed record that a run is read from.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Rage
{
    /// <summary>
    /// The game: its clock, the local player, notifications and the log. Everything the plugin asks
    /// of the game is printed with the game time and kept in Record.
    /// </summary>
    public static class Game
    {
        public static readonly List<string> Record = new List<string>();
        public static Player LocalPlayer { get; } = new Player();

        /// <summary>Game time in milliseconds; it moves only through MoveTimeOn.</summary>
        public static uint GameTime { get; internal set; }

        public static void DisplayNotification(string text)
        {
            Print("notification: " + text);
        }

        public static void LogTrivial(string text)
        {
            Print("log: " + text);
        }

        /// <summary>The game's one-at-a-time hash of the lower-cased text.</summary>
        public static uint GetHashKey(string text)
        {
            uint hash = 0;
            foreach (char c in text.ToLowerInvariant())
            {
                hash += c;
                hash += hash << 10;
                hash ^= hash >> 6;
            }
            hash += hash << 3;
            hash ^= hash >> 11;
            hash += hash << 15;
            return hash;
        }

        /// <summary>Runs the fibers that fall due, in order, and leaves the clock that much later.</summary>
        public static void MoveTimeOn(int milliseconds)
        {
            GameFiber.RunUntil(GameTime + (uint)milliseconds);
        }

        /// <summary>Starts a new, empty game: no entities, no fibers, no record, the clock at zero.</summary>
        public static void Reset()
        {
            GameFiber.Clear();
            World.Clear();
            Record.Clear();
            GameTime = 0;
            LocalPlayer.Character = null;
        }

        internal static void Print(string line)
        {
            line = string.Format("[{0:00}:{1:00}] {2}", GameTime / 60000, GameTime / 1000 % 60, line);
            Record.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>Prints what was asked of whom, e.g. "ped 4 (A_M_Y_HIPSTER_01) CruiseWithVehicle 70 None".</summary>
        internal static void Print(object subject, string action, object[] args)
        {
            Print(subject + " " + action + string.Concat(args.Select(a => " " + Convert.ToString(a, CultureInfo.InvariantCulture))));
        }
    }

    /// <summary>The local player; the host or a test hands it its ped.</summary>
    public class Player
    {
        public Ped Character { get; set; }
    }
}
