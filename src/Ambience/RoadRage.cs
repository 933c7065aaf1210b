/*
 * Has the driver of one random nearby vehicle chase the driver of another. Two distinct indices
 * are drawn from the nearby list. Only the first vehicle is checked for a driver, for being the
 * player's last vehicle and for police use. The second vehicle's driver is checked inside the
 * GameFiber just before the chase task.
 */
using System;

using Rage;
using Rage.Native;

using System.Linq;
using Darkmyre;

namespace GTAComesAlive.Ambience
{
    class RoadRage
    {
        internal static void Main(Ped player)
        {
            var nearbyVehs = player.GetNearbyVehicles(16);
            // A chase needs two vehicles: with one, both picks below would be the same.
            if (nearbyVehs.Length < 2)
            {
                return;
            }
            var randomVeh = Common.gRandom.Next(nearbyVehs.Count());
            var randomVeh2 = Common.gRandom.Next(nearbyVehs.Count());
            if (randomVeh == randomVeh2)
            {
                // On a collision the second index moves one slot on and wraps: with three vehicles
                // and both draws at 2, it becomes (2 + 1) % 3 = 0.
                randomVeh2 = (randomVeh2 + 1) % nearbyVehs.Length;
            }
            var myVehicle1 = nearbyVehs[randomVeh];
            var myVehicle2 = nearbyVehs[randomVeh2];

            if (myVehicle1.Exists() && myVehicle1 != player.LastVehicle && myVehicle1.HasDriver &&
                !myVehicle1.IsPoliceVehicle)
            {
                GameFiber.StartNew(() =>
                {
                    try
                    {
                        var driver = myVehicle1.Driver;

                        if (Settings.ShowBlips)
                        {
                            Do.BlipPing(driver);
                        }
                        if (Settings.ShowNotifs)
                        {
                            Game.DisplayNotification("~g~GTA Comes Alive:~w~ Road Rage!");
                        }
                        // Both drivers are checked here because the fiber runs after Main returns,
                        // and either ped may be gone by then.
                        if (driver.Exists() && myVehicle2.Driver.Exists())
                        {
                            driver.Tasks.ChaseWithGroundVehicle(myVehicle2.Driver);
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
