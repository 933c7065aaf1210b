/*
 * Bursts one random tyre on a randomly chosen, driven vehicle near the player and makes its driver
 * lose control. The tyre and control natives run before the driver is read. The two driving
 * manoeuvres are then issued back to back on the calling fiber, with no wait between them.
 */
using System;

using Rage;
using Rage.Native;

using System.Linq;
using Darkmyre;

namespace GTAComesAlive.Ambience
{
    class FlatTyre
    {
        internal static void Main(Ped player)
        {
            var nearbyVehs = player.GetNearbyVehicles(16);
            var randomVeh = Common.gRandom.Next(nearbyVehs.Count());
            var myVehicle = nearbyVehs.ElementAtOrDefault(randomVeh);

            if (myVehicle.Exists() && myVehicle != player.LastVehicle && myVehicle.HasDriver)
            {
                try
                {
                    // Next(0, 8) gives a tyre index from 0 to 7, because the upper bound is
                    // exclusive.
                    var tyre = Common.gRandom.Next(0, 8);
                    NativeFunction.CallByName<uint>("SET_VEHICLE_TYRE_BURST", myVehicle, tyre, true, 1000);
                    NativeFunction.CallByName<uint>("SET_VEHICLE_OUT_OF_CONTROL", myVehicle, false, false);

                    Ped driver = myVehicle.Driver;
                    if (Settings.ShowBlips)
                    {
                        Do.BlipPing(driver);
                    }
                    if (Settings.ShowNotifs)
                    {
                        Game.DisplayNotification("~g~GTA Comes Alive:~w~ Flat Tyre!");
                    }
                    // The handbrake is tasked before the right steer, and both calls go to the
                    // same driver in that order.
                    driver.Tasks.PerformDrivingManeuver(VehicleManeuver.ApplyHandbrake);
                    driver.Tasks.PerformDrivingManeuver(VehicleManeuver.Steer_Right);
                }
                catch (Exception ex)
                {
                    Game.LogTrivial("Exception in ambient event: " + ex.Message);
                }
            }
        }
    }
}
