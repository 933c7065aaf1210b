using System;
using System.IO;
using System.Linq;
using Darkmyre;
using Rage;
using Xunit;

// The game is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GTAComesAlive.Tests
{
    /// <summary>
    /// Lays out a small stand-in world around the player for a test, and reads the record.
    /// </summary>
    static class TestWorld
    {
        internal static Ped Start()
        {
            Game.Reset();
            Common.gRandom = new Random(7);
            Settings.ShowBlips = false;
            Settings.ShowNotifs = true;
            return Game.LocalPlayer.Character = new Ped("player_zero", new Vector3(0, 0, 0), 0f);
        }

        internal static Ped OnFoot(float x, string group = null)
        {
            return new Ped("a_m_y_hipster_01", new Vector3(x, 10, 0), 0f) { RelationshipGroup = group };
        }

        internal static Vehicle Car(float x, string model = "asea", string driver = "a_m_m_business_01")
        {
            var car = new Vehicle(model, new Vector3(x, 0, 0));
            if (driver != null)
            {
                new Ped(driver, car.Position, 0f).WarpIntoVehicle(car, -1);
            }
            return car;
        }

        /// <summary>Three peds on foot, a car with a driver and a taxi with a driver, so that every event finds its peds.</summary>
        internal static void Street()
        {
            OnFoot(5);
            OnFoot(-5);
            OnFoot(0);
            Car(15);
            Car(-15, "taxi");
        }

        /// <summary>Loads the plugin as the hook does, with these INI lines and this version published (null: none).</summary>
        internal static void Load(string ini, string version = "1.0.0")
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            File.WriteAllText(Path.Combine(folder, "GTAComesAlive.ini"), "[Settings]\n" + ini + "\nShowNotifications=true\n");
            if (version != null)
            {
                File.WriteAllText(Path.Combine(folder, "11011"), version);
            }
            Environment.SetEnvironmentVariable("DARKMYRE_VERSION_URL", new Uri(folder).AbsoluteUri + "/{0}");
            Settings.INIFile = new InitializationFile(Path.Combine(folder, "GTAComesAlive.ini"));
            GameFiber.StartNew(EntryPoint.Main);
        }

        internal static bool Recorded(string text)
        {
            return Game.Record.Any(line => line.Contains(text));
        }
    }
}
