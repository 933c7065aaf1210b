/*
 * Spawns an ambulance with two paramedics and drives it, siren on, to a point obtained from the
 * player's position. The ambulance itself appears at a separate spawn looked up from that point.
 * Everything is created on the calling fiber. A new fiber then drives to the point, silences the
 * siren, waits 2.5 seconds and dismisses whatever still exists.
 */
using System;
using Rage;
using Darkmyre;
using Rage.Native;

namespace GTAComesAlive.Ambience
{
    class EMS
    {
        internal static void Main(Ped player)
        {
            Vector3 spawnpoint = Do.GetRandomSpawnPoint(75, 150, Game.LocalPlayer.Character.Position);
            ExtendedSpawnPoint ambulanceSpawn = Do.GetNearestSpawn("ems", spawnpoint);

            Ped medic1 = null, medic2 = null;

            Vehicle ambulance = new Vehicle("ambulance", ambulanceSpawn.Position);
            // Both medics spawn at the target point rather than at the ambulance, but they are
            // warped in straight away.
            medic1 = new Ped("s_m_m_paramedic_01", spawnpoint, 0f);
            medic2 = new Ped("s_m_m_paramedic_01", spawnpoint, 0f);

            // Fight and Mugging skip peds in the MEDIC group when choosing participants.
            medic1.RelationshipGroup = "MEDIC";
            medic2.RelationshipGroup = "MEDIC";

            // Seat -1 is the driver and seat 0 the front passenger. medic1 must be the driver
            // because it receives the drive task.
            medic1.WarpIntoVehicle(ambulance, -1);
            medic2.WarpIntoVehicle(ambulance, 0);

            ambulance.IsSirenOn = true;
            GameFiber.StartNew(delegate
            {
                try
                {
                    if (Settings.ShowBlips)
                    {
                        Do.BlipPing(medic1);
                    }
                    if (Settings.ShowNotifs)
                    {
                        Game.DisplayNotification("~g~GTA Comes Alive:~w~ EMS Dispatch!");
                    }
                    // Blocks the fiber until arrival. Every later step checks Exists, because the
                    // game may have removed an entity in the meantime.
                    medic1.Tasks.DriveToPosition(spawnpoint, 35f, VehicleDrivingFlags.Emergency | VehicleDrivingFlags.YieldToCrossingPedestrians).WaitForCompletion();
                    if (ambulance.Exists())
                    {
                        ambulance.IsSirenSilent = true;
                    }
                    GameFiber.Sleep(2500);

                    if(medic1.Exists())
                    {
                        medic1.Dismiss();
                    }
                    if (medic2.Exists())
                    {
                        medic2.Dismiss();
                    }
                    if (ambulance.Exists())
                    {
                        ambulance.Dismiss();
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
