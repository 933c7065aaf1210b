/*
 * Makes an empty taxi near the player pick up a pedestrian and drive them somewhere. The chosen
 * taxi is the first nearby vehicle with model TAXI, a driver and no passengers. On a fiber, a ped
 * on foot near the driver, or else near the player, waves; the taxi drives to within 15 units of
 * them and they get in. A second fiber then drives to a destination from Do.GetExtendedSpawn, lets
 * the passenger out and releases both peds. The first fiber ends as soon as the ride begins.
 */
using System;
using Rage;
using Rage.Native;
using Darkmyre;

namespace GTAComesAlive.Ambience
{
    class Taxi
    {
        internal static void Main(Ped player)
        {
            Vehicle[] nearbyVehicles = player.GetNearbyVehicles(16);
            Vehicle myTaxi = null;

            foreach (Vehicle vehi in nearbyVehicles)
            {
                // The myTaxi == null test keeps the first match even though the loop runs on. The
                // model name comparison is exact, including case.
                if (vehi.Model.Name == "TAXI" && vehi.HasPassengers == false && vehi.HasDriver && myTaxi == null)
                {
                    myTaxi = vehi;
                }
            }

            // Without a match the event ends here, and no fiber is started.
            if(myTaxi == null)
            {
                return;
            }
            else if (myTaxi.Exists())
            {


                GameFiber.StartNew(delegate
                {
                    try
                    {
                        Ped taxiDriver = myTaxi.Driver;
                        Ped taxiTarget = null;

                        Ped[] nearbyPeds = taxiDriver.GetNearbyPeds(16);

                        foreach(Ped peddy in nearbyPeds)
                        {
                            // Unlike the taxi search, this loop keeps the last qualifying ped.
                            // Peds getting into a vehicle count as in one and are skipped.
                            if(peddy != player && !peddy.IsInAnyVehicle(true))
                            {
                                taxiTarget = peddy;
                            }
                        }

                        if(taxiTarget == null)
                        {
                            nearbyPeds = player.GetNearbyPeds(16);
                            foreach(Ped peddy in nearbyPeds)
                            {
                                if(peddy != player && !peddy.IsInAnyVehicle(true))
                                {
                                    taxiTarget = peddy;
                                }
                            }
                        }

                        if(taxiTarget == null)
                        {
                            return;
                        }

                        if (Settings.ShowBlips)
                        {
                            Do.BlipPing(taxiDriver);
                            Do.BlipPing(taxiTarget);
                        }
                        if (Settings.ShowNotifs)
                        {
                            Game.DisplayNotification("~g~GTA Comes Alive:~w~ Taxi Pickup!");
                        }
                        
                        taxiDriver.BlockPermanentEvents = true;
                        taxiTarget.BlockPermanentEvents = true;

                        taxiDriver.MakePersistent();
                        taxiTarget.MakePersistent();

                        // The wave is set to loop, so it keeps playing while the taxi approaches.
                        taxiTarget.Tasks.PlayAnimation("friends@frj@ig_1", "wave_a", 1.0f, AnimationFlags.Loop);


                        taxiDriver.Tasks.DriveToPosition(taxiTarget.Position, 20f, VehicleDrivingFlags.Normal, 15f).WaitForCompletion();

                        var dest = Do.GetExtendedSpawn("residential", 200, 2000, "commercial", "hookers", "transit");

                        // The fiber blocks until the enter task ends, with a 5000 ms limit and
                        // seat 1, and only then starts the ride fiber.
                        taxiTarget.Tasks.EnterVehicle(myTaxi, 5000, 1).WaitForCompletion();

                        GameFiber.StartNew(delegate
                        {
                            try
                            {
                                // The destination was looked up once before boarding and is
                                // captured here by the inner fiber.
                                taxiDriver.Tasks.DriveToPosition(dest.Position, 20f, VehicleDrivingFlags.Normal, 20f).WaitForCompletion();

                                // The passenger is told to leave once the taxi is within 20 units
                                // of the destination. Both peds are dismissed right after the
                                // leave task is issued, without waiting for it.
                                taxiTarget.Tasks.LeaveVehicle(LeaveVehicleFlags.None);


                                taxiDriver.Dismiss();
                                taxiTarget.Dismiss();
                            }
                            catch (Exception e)
                            {
                                Game.LogTrivial("Exception in taxi thread: " + e.Message);
                            }
                        });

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
