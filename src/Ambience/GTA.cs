/*
 * Stages a car theft: a human ped on foot near the player is made to take the vehicle closest to
 * them and drive off. Vehicles are searched around the thief first, then around the player if none
 * are found. The event quits with a log line when both searches are empty. The theft runs in a new
 * GameFiber because entering the vehicle is awaited with WaitForCompletion, which would otherwise
 * block the caller. Both the outer code and the fiber log exceptions instead of throwing them.
 */
using System;

using Rage;
using Rage.Native;

using System.Linq;
using Darkmyre;

namespace GTAComesAlive.Ambience
{
    class GTA
    {
        internal static void Main(Ped player)
        {
            try
            {
                var nearbyPeds = player.GetNearbyPeds(16);
                if (nearbyPeds.Count() > 0)
                {
                    Ped myPed = null;

                    // As in Murder, the last human ped on foot is the thief.
                    foreach (var p in nearbyPeds)
                    {
                        if (!p.IsInAnyVehicle(false) && p.IsHuman)
                        {
                            myPed = p;
                        }
                    }

                    // myPed stays null when no human ped is on foot, so this check has to pass
                    // before the ped's own surroundings are queried. It also excludes the player.
                    if (myPed.Exists() && myPed != player && myPed.IsHuman)
                    {
                        var nearbyVehs = myPed.GetNearbyVehicles(16);
                        if (nearbyVehs.Count() < 1)
                        {
                            nearbyVehs = player.GetNearbyVehicles(16);
                        }
                        if (nearbyVehs.Count() < 1)
                        {
                            Game.LogTrivial("Ambient Event GTA failed to find a car!");
                            return;
                        }
                        if (Settings.ShowBlips)
                        {
                            Do.BlipPing(myPed);
                        }
                        if (Settings.ShowNotifs)
                        {
                            Game.DisplayNotification("~g~GTA Comes Alive:~w~ GTA!");
                        }
                        var random2 = Common.gRandom.Next(nearbyVehs.Count());
                        // Linear scan for the vehicle nearest the thief: distances 12, 5 and 8
                        // pick the one at 5. A vehicle at 1000 units or more is never chosen, so
                        // myVehicle can stay null.
                        var closestDist = 1000.0f;
                        Vehicle myVehicle = null;

                        foreach (var v in nearbyVehs)
                        {
                            if (v.DistanceTo(myPed.Position) < closestDist)
                            {
                                closestDist = v.DistanceTo(myPed.Position);
                                myVehicle = v;
                            }
                        }

                        if (myVehicle.Exists())
                        {
                            // GameFiber for Crooks to Leave in Car
                            GameFiber.StartNew(() =>
                            {
                                // An exception here would escape the fiber, so it is logged as in
                                // the other events.
                                try
                                {
                                    // Blocking permanent events keeps the thief on scripted tasks.
                                    // Persistence keeps the ped from being cleaned up while the
                                    // fiber still uses it.
                                    myPed.BlockPermanentEvents = true;
                                    myPed.MakePersistent();
                                    // A current driver is told to cruise at speed 0, stopping the
                                    // car so it can be taken. The player's last vehicle is left
                                    // alone.
                                    if (myVehicle.HasDriver && myVehicle != player.LastVehicle)
                                    {
                                        var driver = myVehicle.Driver;
                                        driver.Tasks.CruiseWithVehicle(0.0f);
                                    }
                                    // Seat -1 is the driver's seat. The fiber waits here until the
                                    // enter task ends, and the ped is rechecked afterwards since
                                    // it may no longer exist.
                                    myPed.Tasks.EnterVehicle(myVehicle, 30, -1).WaitForCompletion();
                                    if (myPed.Exists())
                                    {
                                        myPed.Tasks.CruiseWithVehicle(myVehicle, 50.0f, VehicleDrivingFlags.None);
                                        // Dismiss hands the ped back to the game once the
                                        // drive-off task is set.
                                        myPed.Dismiss();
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
            catch (Exception ex)
            {
                Game.LogTrivial("Exception in ambient event: " + ex.Message);
            }

        }
    }
}
