/*
 * Simulates a drowsy driver: a random driven vehicle near the player, other than the player's
 * last, swerves left and right and then slows right down. On a fiber the driver is set cruising at
 * 30 while ignoring path finding. Next the driver performs the two swerves one after the other.
 * After three seconds the driver cruises at 10.
 */
using System;
using Rage;
using System.Linq;
using Darkmyre;

namespace GTAComesAlive.Ambience
{
    class MicroSleep
    {
        internal static void Main(Ped player)
        {
            Vehicle[] nearbyVehicles = player.GetNearbyVehicles(16);
            // With no vehicles nearby, ElementAtOrDefault yields null instead of throwing.
            int myVehicleNumber = Common.gRandom.Next(nearbyVehicles.Count());
            Vehicle myVehicle = nearbyVehicles.ElementAtOrDefault(myVehicleNumber);

            if (myVehicle.Exists() && !(myVehicle == player.LastVehicle) && (myVehicle.HasDriver))
            {
                GameFiber.StartNew(delegate
                {
                    try
                    {
                        Ped myPerp = myVehicle.Driver;

                        if (myPerp.Exists())
                        {
                            if (Settings.ShowBlips)
                            {
                                Do.BlipPing(myPerp);
                            }
                            if (Settings.ShowNotifs)
                            {
                                Game.DisplayNotification("~g~GTA Comes Alive:~w~ Drowsy Driver!");
                            }
                            if(myPerp.Exists())
                            {
                                myPerp.Tasks.CruiseWithVehicle(30, VehicleDrivingFlags.IgnorePathFinding);
                            }

                            // Each swerve is awaited, so the left one finishes before the right
                            // one begins.
                            myPerp.Tasks.PerformDrivingManeuver(VehicleManeuver.SwerveLeft).WaitForCompletion();
                            if (myPerp.Exists())
                            {
                                myPerp.Tasks.PerformDrivingManeuver(VehicleManeuver.SwerveRight).WaitForCompletion();
                            }
                            GameFiber.Sleep(3000);

                            if(myPerp.Exists())
                            {
                                // Cruising at 10 is the last task. The driver is never made
                                // persistent or dismissed.
                                myPerp.Tasks.CruiseWithVehicle(10);
                            }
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
