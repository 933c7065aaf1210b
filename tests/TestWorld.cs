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
        internal static Ped Player;

        internal static Ped Start()
        {
            Game.Reset();
            Common.gRandom = new Random(7);
            Settings.ShowBlips = false;
            Settings.ShowNotifs = true;
            Player = Game.LocalPlayer.Character = new Ped("player_zero", new Vector3(0, 0, 0), 0f);
            return Player;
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

        internal static bool Recorded(string text)
        {
            return Game.Record.Any(line => line.Contains(text));
        }
    }
}
