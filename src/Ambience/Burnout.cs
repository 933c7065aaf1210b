/*
 * Picks a random vehicle near the player and, on a new game fiber, has its driver do a burnout for
 * six seconds before cruising on. The vehicle must have a driver and must not be the player's last
 * vehicle. The choice is made on the calling fiber. The staged behaviour runs on the new fiber,
 * which logs its own exceptions instead of passing them up.
 */
using System;
using Rage;
using System.Linq;
using Darkmyre;

namespace GTAComesAlive.Ambience
{
    class Burnout
    {
        internal static void Main(Ped player)
        {
            Vehicle[] nearbyVehicles = player.GetNearbyVehicles(16);
            // The index is drawn against the vehicle count. With no vehicles nearby,
            // ElementAtOrDefault returns null instead of throwing.
            int myVehicleNumber = Common.gRandom.Next(nearbyVehicles.Count());
            Vehicle myVehicle = nearbyVehicles.ElementAtOrDefault(myVehicleNumber);

            if (myVehicle.Exists() && !(myVehicle == player.LastVehicle) && (myVehicle.HasDriver))
            {
                GameFiber.StartNew(delegate
                {
                    try
                    {
                        Ped myPerp = myVehicle.Driver;

                        if (Settings.ShowBlips)
                        {
                            Do.BlipPing(myPerp);
                        }
                        if (Settings.ShowNotifs)
                        {
                            Game.DisplayNotification("~g~GTA Comes Alive:~w~ Burnout!");
                        }
                        myPerp.Tasks.PerformDrivingManeuver(VehicleManeuver.Burnout);
                        GameFiber.Sleep(6000);

                        if (myPerp.Exists())
                        {
                            myPerp.Tasks.CruiseWithVehicle(50, VehicleDrivingFlags.None);
                        }
                    }
                    catch (Exception e)
                    {
                        Game.LogTrivial("Exception in ambient event: " + e.Message);
                    }
                });
            }
        }
    }
}
