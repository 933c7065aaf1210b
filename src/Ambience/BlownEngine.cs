/*
 * Picks one random vehicle among those near the player and, if it has a driver and is not the
 * player's last vehicle, disables it on the spot. All work runs synchronously on the caller's
 * fiber. Any exception from the effects is logged rather than thrown.
 */
using System;

using Rage;
using Rage.Native;

using System.Linq;
using Darkmyre;

namespace GTAComesAlive.Ambience
{
    class BlownEngine
    {

        internal static void Main(Ped player)
        {
            var nearbyVehs = player.GetNearbyVehicles(16);
            // Next(n) returns 0 to n-1. With no nearby vehicles, Next(0) returns 0 and
            // ElementAtOrDefault gives null rather than throwing.
            var randomVeh = Common.gRandom.Next(nearbyVehs.Count());
            var myVehicle = nearbyVehs.ElementAtOrDefault(randomVeh);

            if (myVehicle.Exists() && myVehicle != player.LastVehicle && myVehicle.HasDriver)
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
                        Game.DisplayNotification("~g~GTA Comes Alive:~w~ Blown Engine!");
                    }
                    // The native marks the car out of control. Then hazard lights go on, and zero
                    // engine health with IsDriveable false leaves it stranded.
                    NativeFunction.CallByName<uint>("SET_VEHICLE_OUT_OF_CONTROL", myVehicle, false, false);
                    myVehicle.IndicatorLightsStatus = VehicleIndicatorLightsStatus.Both;
                    myVehicle.EngineHealth = 0.0f;
                    myVehicle.IsDriveable = false;
                }
                catch (Exception ex)
                {
                    Game.LogTrivial("Exception in ambient event: " + ex.Message);
                }
            }
        }
    }
}
