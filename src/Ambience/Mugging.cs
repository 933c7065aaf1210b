/*
 * Stages a street robbery in which a ped on foot near the player, not a cop or medic, becomes the
 * mugger. Another ped on foot near the mugger, also not the player, becomes the victim. On a fiber
 * the mugger is made persistent, armed with a pistol, and walks up to the victim, who stands
 * still. The mugger aims at them for nine seconds while the victim holds their hands up. The
 * mugger is then dismissed, and the victim is told to react and flee from them.
 */
using System;
using Rage;
using System.Linq;
using Darkmyre;
using Rage.Native;

namespace GTAComesAlive.Ambience
{
    class Mugging
    {
        internal static void Main(Ped player)
        {
            Ped myTarget = null;
            Ped[] nearbyPeds = player.GetNearbyPeds(16);
            Ped myPed = null;

            foreach(Ped ped in nearbyPeds)
            {
                // This filter does not skip the player or the PARTNER group. The player is
                // rejected only by the check after the loop, in which case no mugging happens.
                if (!ped.IsInAnyVehicle(false) && ped.IsHuman && ped.RelationshipGroup != "COP" && ped.RelationshipGroup != "MEDIC")
                {
                    myPed = ped;
                }
            }

            if(myPed.Exists() && myPed != player) 
            {
                Ped[] nearbyTarget = myPed.GetNearbyPeds(16);

                // The fallback is taken only when no one at all is near the mugger. The filter
                // below may still leave no target, and then the event ends without starting a
                // fiber.
                if(nearbyTarget.Count() < 1)
                {
                    nearbyTarget = player.GetNearbyPeds(16);
                }
                if (nearbyTarget.Count() < 1)
                {
                    Game.LogTrivial("Ambient Event Mugging failed to find a target!");
                    return;
                }

                foreach(Ped ped in nearbyTarget)
                {
                    if(!ped.IsInAnyVehicle(false) && ped != myPed && ped.IsHuman && ped.RelationshipGroup != "COP" && ped.RelationshipGroup != "MEDIC" && ped != Game.LocalPlayer.Character)
                    {
                        myTarget = ped;
                    }
                }
                if(myTarget.Exists())
                {
                    GameFiber.StartNew(delegate
                    {
                        try
                        {
                            if (Settings.ShowBlips)
                            {
                                Do.BlipPing(myPed);
                                Do.BlipPing(myTarget);
                            }
                            if (Settings.ShowNotifs)
                            {
                                Game.DisplayNotification("~g~GTA Comes Alive:~w~ Mugging!");
                            }

                            try
                            {
                                myPed.BlockPermanentEvents = true;
                                myTarget.BlockPermanentEvents = true;
                                myPed.MakePersistent();
                                myPed.Inventory.GiveNewWeapon(WeaponHash.Pistol, 50, true);
                                myTarget.Tasks.StandStill(20000);
                                myPed.Tasks.GoToOffsetFromEntity(myTarget, 2f, 0f, 5f).WaitForCompletion();
                                // Both tasks last 9000 ms. Only the aim task is awaited, so the
                                // mugger is released and the flee begins once the aim ends.
                                myTarget.Tasks.PutHandsUp(9000, myPed);
                                myPed.Tasks.AimWeaponAt(myTarget, 9000).WaitForCompletion();
                                myPed.Dismiss();
                                // The native react-and-flee task is called by name, with the
                                // victim fleeing from the mugger. It is issued after Dismiss, so
                                // the mugger is by then back under the game's normal control.
                                NativeFunction.CallByName<uint>("TASK_REACT_AND_FLEE_PED", myTarget, myPed);
                            }
                            catch (Exception e)
                            {
                                Game.LogTrivial("Exception in mugging scenario: " + e.Message);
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
}
