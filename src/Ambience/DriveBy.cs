/*
 * Stages a drive-by in which a random driven, non-police vehicle near the player becomes the
 * shooter. The player's last vehicle is excluded, and a pedestrian on foot becomes the target. On
 * its own fiber the code finds the victim, then makes both peds persistent and deaf to ambient
 * events. The car drives up to the victim, the driver is armed and the native drive-by task
 * starts. After five seconds the car speeds off, and ten seconds later both peds are released.
 */
using System;
using Rage;
using System.Linq;
using Darkmyre;
using Rage.Native;

namespace GTAComesAlive.Ambience
{
    class DriveBy
    {
        internal static void Main(Ped player)
        {
            Vehicle[] nearbyVehicles = player.GetNearbyVehicles(16);
            int myVehicleNumber = Common.gRandom.Next(nearbyVehicles.Count());
            Vehicle myVehicle = nearbyVehicles.ElementAtOrDefault(myVehicleNumber);

            if (myVehicle.Exists() && !(myVehicle == player.LastVehicle) && (myVehicle.HasDriver) && !(myVehicle.IsPoliceVehicle))
            {
                GameFiber.StartNew(delegate
                {
                    try
                    {
                        Ped perpetrator = myVehicle.Driver;
                        Ped victim = null;

                        // The last qualifying ped in the list wins. The player is skipped, and so
                        // is any ped in a vehicle; the true argument also counts a ped that is
                        // getting in.
                        Ped[] nearbyPeds = perpetrator.GetNearbyPeds(16);
                        foreach (Ped peddy in nearbyPeds)
                        {
                            if (!peddy.IsInAnyVehicle(true) && peddy != player)
                            {
                                victim = peddy;
                            }
                        }
                        // Falls back to the player's surroundings when no ped near the driver
                        // qualifies. If neither search finds one, the fiber ends before any ped is
                        // altered.
                        if (victim == null)
                        {
                            nearbyPeds = player.GetNearbyPeds(16);
                            foreach (Ped peddy in nearbyPeds)
                            {
                                if (!peddy.IsInAnyVehicle(true) && peddy != player)
                                {
                                    victim = peddy;
                                }
                            }
                        }
                        if (victim == null)
                        {
                            return;
                        }

                        if (Settings.ShowBlips)
                        {
                            Do.BlipPing(perpetrator);
                            Do.BlipPing(victim);
                        }
                        if (Settings.ShowNotifs)
                        {
                            Game.DisplayNotification("~g~GTA Comes Alive:~w~ Drive By!");
                        }
                        // Blocking permanent events keeps both peds on their scripted tasks
                        // instead of reacting to what is around them. Persistence stops the game
                        // from removing them mid-scene. Dismiss at the end hands them back.
                        perpetrator.BlockPermanentEvents = true;
                        victim.BlockPermanentEvents = true;
                        perpetrator.MakePersistent();
                        victim.MakePersistent();

                        victim.Tasks.Wander();

                        // Blocks this fiber until the driver is within 5 units of where the victim
                        // stood when the task was issued. The victim keeps wandering, so the
                        // target point does not follow them.
                        perpetrator.Tasks.DriveToPosition(victim.Position, 30f, VehicleDrivingFlags.Emergency | VehicleDrivingFlags.YieldToCrossingPedestrians, 5f).WaitForCompletion();

                        perpetrator.Inventory.GiveNewWeapon(WeaponHash.MicroSMG, 500, true);

                        // Starts the game's native drive-by task against the victim, with the
                        // full-auto firing pattern. The call does not block, so the following
                        // sleep sets how long the shooting lasts before the cruise task is issued.
                        NativeFunction.CallByName<uint>("TASK_DRIVE_BY", perpetrator, victim, 0, 0, 0, 0, 50.0f, 100, 1, Game.GetHashKey("firing_pattern_full_auto"));

                        GameFiber.Sleep(5000);
                        perpetrator.Tasks.CruiseWithVehicle(60, VehicleDrivingFlags.DriveAroundVehicles | VehicleDrivingFlags.AllowWrongWay | VehicleDrivingFlags.AllowMedianCrossing);

                        GameFiber.Sleep(10000);

                        perpetrator.Dismiss();
                        victim.Dismiss();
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
