using System;
using Rage;
using System.Linq;
using Darkmyre;
using Rage.Native;

namespace GTAComesAlive.Ambience
{
    /// <summary>
    /// A driver near the player drives to a pedestrian on foot and shoots at them from the vehicle,
    /// then flees.
    /// </summary>
    class DriveBy
    {
        internal static void Main(Ped player)
        {
            Vehicle[] nearbyVehicles = player.GetNearbyVehicles(16);
            int myPedNumber = Common.gRandom.Next(nearbyVehicles.Count());
            Vehicle myVehicle = nearbyVehicles.ElementAtOrDefault(myPedNumber);

            if (myVehicle.Exists() && !(myVehicle == player.LastVehicle) && (myVehicle.HasDriver) && !(myVehicle.IsPoliceVehicle))
            {
                GameFiber.StartNew(delegate
                {
                    try
                    {
                        // In the code, the vehicle's driver is named victim but does the shooting,
                        // and perpetrator is the pedestrian being shot at.
                        Ped victim = myVehicle.Driver;
                        Ped perpetrator = null;

                        Ped[] nearbyPeds = victim.GetNearbyPeds(16);
                        foreach (Ped peddy in nearbyPeds)
                        {
                            if (!peddy.IsInAnyVehicle(true) && peddy != player)
                            {
                                perpetrator = peddy;
                            }
                        }
                        if (perpetrator == null)
                        {
                            nearbyPeds = player.GetNearbyPeds(16);
                            foreach (Ped peddy in nearbyPeds)
                            {
                                if (!peddy.IsInAnyVehicle(true) && peddy != player)
                                {
                                    perpetrator = peddy;
                                }
                            }
                        }
                        if (perpetrator == null)
                        {
                            return;
                        }

                        if (Settings.ShowBlips)
                        {
                            Do.BlipPing(victim);
                            Do.BlipPing(perpetrator);
                        }
                        if (Settings.ShowNotifs)
                        {
                            Game.DisplayNotification("~g~GTA Comes Alive:~w~ Drive By!");
                        }
                        victim.BlockPermanentEvents = true;
                        perpetrator.BlockPermanentEvents = true;
                        victim.MakePersistent();
                        perpetrator.MakePersistent();

                        // The pedestrian wanders, so the driver heads for where they stood when
                        // the drive task started.
                        perpetrator.Tasks.Wander();

                        victim.Tasks.DriveToPosition(perpetrator.Position, 30f, VehicleDrivingFlags.Emergency | VehicleDrivingFlags.YieldToCrossingPedestrians, 5f).WaitForCompletion();

                        // The weapon is given right before TASK_DRIVE_BY so the driver has
                        // something to fire. The true argument equips it.
                        victim.Inventory.GiveNewWeapon(WeaponHash.MicroSMG, 500, true);

                        // Passes 50.0 and 100 plus a full-auto firing pattern hash to the native.
                        NativeFunction.CallByName<uint>("TASK_DRIVE_BY", victim, perpetrator, 0, 0, 0, 0, 50.0f, 100, 1, Game.GetHashKey("firing_pattern_full_auto"));

                        // Shooting lasts about 5 seconds before the driver is given the getaway
                        // cruise task.
                        GameFiber.Sleep(5000);
                        victim.Tasks.CruiseWithVehicle(60, VehicleDrivingFlags.DriveAroundVehicles | VehicleDrivingFlags.AllowWrongWay | VehicleDrivingFlags.AllowMedianCrossing);

                        GameFiber.Sleep(10000);

                        victim.Dismiss();
                        perpetrator.Dismiss();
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
