/*
 * Starts a fist fight between two pedestrians on foot near the player, excluding cops, medics,
 * partners and the player. A fighter is chosen from peds around the player, then a target from
 * peds around the fighter. If the fighter has no one nearby, the player's surroundings are used
 * instead. On a fiber both are made persistent and deaf to ambient events. The target holds still
 * while the fighter walks up, and both fight until the fighter's task ends, after which both are
 * released.
 */
using System;
using Rage;
using System.Linq;
using Darkmyre;
using Rage.Native;

namespace GTAComesAlive.Ambience
{
    class Fight
    {
        internal static void Main(Ped player)
        {
            Ped myTarget = null;
            Ped[] nearbyPeds = player.GetNearbyPeds(16);
            // The last ped that passes the filter below fights. With none, no fight starts.
            Ped myPed = null;

            foreach(Ped ped in nearbyPeds)
            {
                if (!ped.IsInAnyVehicle(false) && ped.IsHuman && ped.RelationshipGroup != "COP" && ped.RelationshipGroup != "MEDIC" && ped.RelationshipGroup != "PARTNER" && ped != Game.LocalPlayer.Character)
                {
                    myPed = ped;
                }
            }

            if(myPed.Exists() && myPed != player) 
            {
                Ped[] nearbyTarget = myPed.GetNearbyPeds(16);

                // The fallback happens only when the fighter sees nobody at all. The filter below
                // runs afterwards, so a non-empty list may still yield no target, and then no
                // fight starts.
                if(nearbyTarget.Count() < 1)
                {
                    nearbyTarget = player.GetNearbyPeds(16);
                }
                if (nearbyTarget.Count() < 1)
                {
                    Game.LogTrivial("Ambient Event Fight failed to find a target!");
                    return;
                }

                // As with the fighter, the last qualifying ped is kept. The ped != myPed test
                // stops the fighter from being paired with itself.
                foreach(Ped ped in nearbyTarget)
                {
                    if(!ped.IsInAnyVehicle(false) && ped != myPed && ped.IsHuman && ped.RelationshipGroup != "COP" && ped.RelationshipGroup != "MEDIC" && ped != Game.LocalPlayer.Character && ped.RelationshipGroup != "PARTNER")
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
                                Game.DisplayNotification("~g~GTA Comes Alive:~w~ Fight!");
                            }

                            // The inner handler logs failures during the fight under their own
                            // message, separately from the blip and notification steps.
                            try
                            {
                                myPed.BlockPermanentEvents = true;
                                myTarget.BlockPermanentEvents = true;
                                myPed.MakePersistent();
                                myTarget.MakePersistent();
                                // The 20 second stand-still keeps the target in place while the
                                // fighter walks up, and the walk is awaited before either starts
                                // fighting.
                                myTarget.Tasks.StandStill(20000);
                                myPed.Tasks.GoToOffsetFromEntity(myTarget, 2f, 0f, 5f).WaitForCompletion();
                                
                                myTarget.Tasks.FightAgainst(myPed);
                                // Only the fighter's task is awaited. Both peds are dismissed as
                                // soon as it ends, whatever the target is still doing.
                                myPed.Tasks.FightAgainst(myTarget).WaitForCompletion();

                                myPed.Dismiss();
                                myTarget.Dismiss();

                            }
                            catch (Exception e)
                            {
                                Game.LogTrivial("Exception in fight scenario: " + e.Message);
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
