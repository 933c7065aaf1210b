/*
 * Picks a random driven, non-police vehicle near the player, other than the player's last, and has
 * its driver run at a pedestrian on foot and then flee. On a fiber the victim is found near the
 * driver, or else near the player. Both are made persistent and deaf to ambient events. The driver
 * rushes to the victim's position, then cruises off at 60 with wrong-way driving and median
 * crossing allowed. Ten seconds later both peds are released.
 */
using System;
using Rage;
using System.Linq;
using Darkmyre;
using Rage.Native;

namespace GTAComesAlive.Ambience
{
    class HitAndRun
    {
        internal static void Main(Ped player)
        {
            Vehicle[] nearbyVehicles = player.GetNearbyVehicles(16);
            // With no vehicles nearby the count is 0, and ElementAtOrDefault yields null rather
            // than throwing.
            int myVehicleNumber = Common.gRandom.Next(nearbyVehicles.Count());
            Vehicle myVehicle = nearbyVehicles.ElementAtOrDefault(myVehicleNumber);

            if (myVehicle.Exists() && !(myVehicle == player.LastVehicle) && (myVehicle.HasDriver) && !(myVehicle.IsPoliceVehicle))
            {
                GameFiber.StartNew(delegate
                {
                    try
                    {
                        Ped myDriver = myVehicle.Driver;
                        Ped myVictim = null;

                        Ped[] nearbyPeds = myDriver.GetNearbyPeds(16);
                        // Keeps the last qualifying ped. The player and peds in or getting into a
                        // vehicle are skipped.
                        foreach (Ped peddy in nearbyPeds)
                        {
                            if (!peddy.IsInAnyVehicle(true) && peddy != player)
                            {
                                myVictim = peddy;
                            }
                        }
                        if (myVictim == null)
                        {
                            nearbyPeds = player.GetNearbyPeds(16);
                            foreach (Ped peddy in nearbyPeds)
                            {
                                if (!peddy.IsInAnyVehicle(true) && peddy != player)
                                {
                                    myVictim = peddy;
                                }
                            }
                        }
                        // Without a victim the fiber ends before blips, notifications or
                        // persistence are applied, so nothing needs releasing.
                        if (myVictim == null)
                        {
                            return;
                        }

                        if (Settings.ShowBlips)
                        {
                            Do.BlipPing(myDriver);
                            Do.BlipPing(myVictim);
                        }
                        if (Settings.ShowNotifs)
                        {
                            Game.DisplayNotification("~g~GTA Comes Alive:~w~ Hit & Run!");
                        }
                        myDriver.BlockPermanentEvents = true;
                        myVictim.BlockPermanentEvents = true;
                        myDriver.MakePersistent();
                        myVictim.MakePersistent();

                        // The 1 unit stopping range sends the car onto the spot the victim
                        // occupied when the task began. The call blocks until that drive ends.
                        myDriver.Tasks.DriveToPosition(myVictim.Position, 45, VehicleDrivingFlags.Emergency, 1f).WaitForCompletion();

                        myDriver.Tasks.CruiseWithVehicle(60, VehicleDrivingFlags.DriveAroundVehicles | VehicleDrivingFlags.AllowWrongWay | VehicleDrivingFlags.AllowMedianCrossing);

                        GameFiber.Sleep(10000);

                        // Dismiss hands both peds back to the game after the persistence set
                        // earlier.
                        myDriver.Dismiss();
                        myVictim.Dismiss();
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
