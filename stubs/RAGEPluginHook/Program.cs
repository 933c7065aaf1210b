// Stand-in for RAGE Plugin Hook's program (the game and the hook can't run here): it makes a world from a
// world file, loads the plugins in Plugins as the hook does, runs them on game time and prints the record.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Rage;
using Rage.Attributes;

namespace RAGEPluginHook
{
    /// <summary>
    /// mono RAGEPluginHook.exe WORLD-FILE GAME-MINUTES, run from the game folder that the build lays out.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: mono RAGEPluginHook.exe WORLD-FILE GAME-MINUTES");
                return 2;
            }
            var world = File.ReadAllLines(args[0]);
            // Plugins find their files (Plugins\GTAComesAlive.ini) from the game folder.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            MakeWorld(world);
            foreach (var file in Directory.GetFiles("Plugins", "*.dll"))
            {
                var plugin = Assembly.LoadFrom(file);
                var attribute = plugin.GetCustomAttribute<PluginAttribute>();
                if (attribute != null)
                {
                    var main = plugin.GetTypes().First(t => t.Name == "EntryPoint")
                        .GetMethod("Main", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                    Game.LogTrivial("loading plugin " + attribute.Name);
                    GameFiber.StartNew(() => main.Invoke(null, null), attribute.Name);
                }
            }
            Game.MoveTimeOn(int.Parse(args[1]) * 60000);
            // The record ends here: fibers still asleep are aborted as the process exits, which is no
            // event failing.
            Console.SetOut(TextWriter.Null);
            return 0;
        }

        /// <summary>
        /// A line each, KIND MODEL X Y Z and one more word: "player" and its model; "ped" and, optionally,
        /// its relationship group; "vehicle" and, optionally, its driver's model. # starts a comment.
        /// </summary>
        static void MakeWorld(string[] lines)
        {
            foreach (var line in lines.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                var xyz = words.Skip(2).Take(3).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
                var position = new Vector3(xyz[0], xyz[1], xyz[2]);
                var extra = words.ElementAtOrDefault(5);
                if (words[0] == "vehicle")
                {
                    var vehicle = new Vehicle(words[1], position);
                    if (extra != null)
                    {
                        new Ped(extra, position, 0f).WarpIntoVehicle(vehicle, -1);
                    }
                }
                else
                {
                    var ped = new Ped(words[1], position, 0f) { RelationshipGroup = extra };
                    if (words[0] == "player")
                    {
                        Game.LocalPlayer.Character = ped;
                    }
                }
            }
        }
    }
}
