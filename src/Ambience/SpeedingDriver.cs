/*
 * Sends the driver of a random nearby vehicle off at high speed, with wrong-way driving and median
 * crossing allowed. The pick and checks match the other vehicle events, but the tasking runs in a
 * new GameFiber that logs its own exceptions.
 */
using System;

using Rage;
using Rage.Native;

using System.Linq;
using Darkmyre;

namespace GTAComesAlive.Ambience
{
    class SpeedingDriver
    {
        internal static void Main(Ped player)
        {
            var nearbyVehs = player.GetNearbyVehicles(16);
            var randomVeh = Common.gRandom.Next(nearbyVehs.Count());
            var myVehicle = nearbyVehs.ElementAtOrDefault(randomVeh);

            if (myVehicle.Exists() && myVehicle != player.LastVehicle && myVehicle.HasDriver)
            {
                GameFiber.StartNew(() =>
                {
                    try
                    {
                        var driver = myVehicle.Driver;
                        if (Settings.ShowBlips)
                        {
                            Do.BlipPing(driver);
                        }
                        if (Settings.ShowNotifs)
                        {
                            Game.DisplayNotification("~g~GTA Comes Alive:~w~ Reckless Driver!");
                        }
                        // The driver is rechecked because the fiber runs later than the check in
                        // Main.
                        if (driver.Exists())
                        {
                            // The flags are OR-ed together, so both behaviours apply at once to
                            // the cruise at 70.
                            driver.Tasks.CruiseWithVehicle(70.0f, VehicleDrivingFlags.AllowWrongWay | VehicleDrivingFlags.AllowMedianCrossing);
                        }
                    }
                    catch (Exception ex)
                    {
                        Game.LogTrivial("Exception in ambient event: " + ex.Message);
                    }
                });
            }
        }
    }
}
