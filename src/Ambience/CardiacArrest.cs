/*
 * Kills the driver of a randomly chosen nearby vehicle, using the same pick-and-check pattern as
 * the other vehicle events. It skips the player's last vehicle and driverless ones, and runs at
 * once on the calling fiber with exceptions logged.
 */
using System;

using Rage;
using Rage.Native;

using System.Linq;
using Darkmyre;

namespace GTAComesAlive.Ambience
{
    class CardiacArrest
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
                    if (Settings.ShowBlips)
                    {
                        Do.BlipPing(myVehicle.Driver);
                    }
                    if (Settings.ShowNotifs)
                    {
                        Game.DisplayNotification("~g~GTA Comes Alive:~w~ Cardiac Arrest!");
                    }
                    // The blip and the notice are issued first, while the driver is still alive.
                    myVehicle.Driver.Kill();
                }
                catch (Exception ex)
                {
                    Game.LogTrivial("Exception in ambient event: " + ex.Message);
                }
            }
        }
    }
}
