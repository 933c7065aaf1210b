/*
 * Spawns three Lost gang riders on hexer motorcycles and sends them riding together to a second
 * point. The start point is obtained from the player's position with 50 and 100, and the target
 * point with 300 and 800. Bikes and riders are created on the calling fiber, and each rider is
 * created only if its bike exists. Each rider gets a different weapon. On a fiber all three are
 * sent off, the code waits for rider1 alone, and then every rider and bike still present is
 * dismissed.
 */
using System;
using Rage;
using Darkmyre;

namespace GTAComesAlive.Ambience
{
    class LostMC
    {
        internal static void Main(Ped player)
        {
            Vector3 startingPoint = Do.GetRandomSpawnPoint(50, 100, Game.LocalPlayer.Character.Position);
            Vector3 targetPoint = Do.GetRandomSpawnPoint(300, 800, Game.LocalPlayer.Character.Position);
            Ped rider1 = null, rider2 = null, rider3 = null;


                // The first bike sits on the start point and the others at random points within 10
                // of it. All riders spawn on the start point itself and are warped onto their
                // bikes.
                Vehicle ride1 = new Vehicle("hexer", startingPoint);

                if (ride1.Exists())
                {

                    rider1 = new Ped("g_m_y_lost_01", startingPoint, 0f);
                    rider1.WarpIntoVehicle(ride1, -1);
                    // Places the rider in the game's Lost gang relationship group.
                    rider1.RelationshipGroup = "AMBIENT_GANG_LOST";
                    rider1.Inventory.GiveNewWeapon(WeaponHash.SawnOffShotgun, 12, true);
                }
        

                Vehicle ride2 = new Vehicle("hexer", startingPoint.Around(10));

                if (ride2.Exists())
                {

                    rider2 = new Ped("g_m_y_lost_01", startingPoint, 0f);
                    rider2.WarpIntoVehicle(ride2, -1);
                    rider2.RelationshipGroup = "AMBIENT_GANG_LOST";
                    rider2.Inventory.GiveNewWeapon(WeaponHash.Pistol50, 30, true);
                }
            
            Vehicle ride3 = new Vehicle("hexer", startingPoint.Around(10));

            if (ride3.Exists())
            {

                rider3 = new Ped("g_m_y_lost_01", startingPoint, 0f);
                rider3.WarpIntoVehicle(ride3, -1);
                rider3.RelationshipGroup = "AMBIENT_GANG_LOST";
                rider3.Inventory.GiveNewWeapon(WeaponHash.Pistol, 30, true);
            }

            GameFiber.StartNew(delegate
            {
                try
                {
                    if (Settings.ShowBlips)
                    {
                        // Only rider1 gets a blip.
                        Do.BlipPing(rider1);
                    }
                    if (Settings.ShowNotifs)
                    {
                        Game.DisplayNotification("~g~GTA Comes Alive:~w~ Lost MC!");
                    }

                    // Riders 2 and 3 are started without waiting, so all three ride at once. The
                    // fiber then blocks on rider1's task only, and rider1's arrival triggers
                    // cleanup of the whole group, wherever the others are.
                    if (rider2.Exists())
                    {
                        rider2.Tasks.DriveToPosition(targetPoint, 10f, VehicleDrivingFlags.Normal);
                    }
                    if (rider3.Exists())
                    {
                        rider3.Tasks.DriveToPosition(targetPoint, 10f, VehicleDrivingFlags.Normal);
                    }
                    if(rider1.Exists())
                    {
                        rider1.Tasks.DriveToPosition(targetPoint, 10f, VehicleDrivingFlags.Normal).WaitForCompletion(); 
                    }

                    // Each entity is checked before Dismiss, because any of them may be gone by
                    // the time the ride ends.
                    if (rider1.Exists())
                    {
                        rider1.Dismiss();
                    }
                    if (ride1.Exists())
                    {
                        ride1.Dismiss();
                    }
                    if (rider2.Exists())
                    {
                        rider2.Dismiss();
                    }
                    if (ride2.Exists())
                    {
                        ride2.Dismiss();
                    }
                    if (rider3.Exists())
                    {
                        rider3.Dismiss();
                    }
                    if (ride3.Exists())
                    {
                        ride3.Dismiss();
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
