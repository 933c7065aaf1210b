/*
 * Stages a killing between two peds on foot near the player. The attacker is chosen among peds
 * near the player, and the victim among peds near the attacker, falling back to the player's
 * surroundings if the attacker has none. Once both exist, a new GameFiber arms the attacker with a
 * random weapon, sets them on the victim and waits 30 seconds before releasing the attacker. That
 * wait is why this runs outside the caller. Exceptions inside the fiber are logged.
 */
using System;

using Rage;
using Rage.Native;

using System.Linq;
using Darkmyre;

namespace GTAComesAlive.Ambience
{
    class Murder
    {

        internal static void Main(Ped player)
        {
            // Stays null unless the target loop below finds an on-foot ped other than the
            // attacker, and the Exists check further down depends on that.
            Ped myTarget = null;
            var nearbyPeds = player.GetNearbyPeds(16);
            // With no human ped on foot in the list, there is no attacker.
            Ped myPed = null;

            // The last human ped on foot in the list is the attacker.
            foreach (var p in nearbyPeds)
            {
                if (!p.IsInAnyVehicle(false) && p.IsHuman)
                {
                    myPed = p;
                }
            }

            // Also rules out the player being chosen as the attacker.
            if (myPed.Exists() && myPed != player)
            {
                var secondPeds = myPed.GetNearbyPeds(16);

                if (secondPeds.Count() < 1)
                {
                    secondPeds = player.GetNearbyPeds(16);
                }
                if (secondPeds.Count() < 1)
                {
                    Game.LogTrivial("Ambient Event Murder failed to find a target!");
                    return;
                }

                // As with the attacker, the last qualifying ped wins, but the target need not be
                // human. Example: peds [A, attacker, B in a car, C] give C.
                foreach (var p in secondPeds)
                {
                    // Ignore myself
                    if (!p.IsInAnyVehicle(false) && p != myPed)
                    {
                        myTarget = p;
                    }
                }
                if (myTarget.Exists())
                {
                    GameFiber.StartNew(() =>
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
                                Game.DisplayNotification("~g~GTA Comes Alive:~w~ Murder!");
                            }

                            // Next(0, 11) yields 0 through 10, one value for each weapon case
                            // below.
                            int weaponNumber = Common.gRandom.Next(0, 11);
                            // Both peds ignore ambient reactions so the scripted fight is not
                            // interrupted. Only the attacker is made persistent.
                            myPed.BlockPermanentEvents = true;
                            myTarget.BlockPermanentEvents = true;
                            myPed.MakePersistent();

                            switch (weaponNumber)
                            {
                                case 0:
                                    // The second argument is ammo and the third equips the weapon
                                    // at once. The knife gets no ammo, and every other case gets
                                    // 50.
                                    myPed.Inventory.GiveNewWeapon(WeaponHash.Pistol, 50, true);
                                    break;
                                case 1:
                                    myPed.Inventory.GiveNewWeapon(WeaponHash.Knife, 0, true);
                                    break;
                                case 2:
                                    myPed.Inventory.GiveNewWeapon(WeaponHash.MicroSMG, 50, true);
                                    break;
                                case 3:
                                    myPed.Inventory.GiveNewWeapon(WeaponHash.SawnOffShotgun, 50, true);
                                    break;
                                case 4:
                                    myPed.Inventory.GiveNewWeapon(WeaponHash.APPistol, 50, true);
                                    break;
                                case 5:
                                    myPed.Inventory.GiveNewWeapon(WeaponHash.Bat, 50, true);
                                    break;
                                case 6:
                                    myPed.Inventory.GiveNewWeapon(WeaponHash.Pistol50, 50, true);
                                    break;
                                case 7:
                                    myPed.Inventory.GiveNewWeapon(WeaponHash.GolfClub, 50, true);
                                    break;
                                case 8:
                                    myPed.Inventory.GiveNewWeapon(WeaponHash.PumpShotgun, 50, true);
                                    break;
                                case 9:
                                    myPed.Inventory.GiveNewWeapon(WeaponHash.StunGun, 50, true);
                                    break;
                                case 10:
                                    myPed.Inventory.GiveNewWeapon(WeaponHash.SniperRifle, 50, true);
                                    break;
                                default:
                                    break;
                            }
                            // The combat task is issued after the weapon is given, so the attacker
                            // starts the fight armed.
                            NativeFunction.CallByName<uint>("TASK_COMBAT_PED",
                                myPed,
                                myTarget,
                                0,
                                16);
                            // Sleeping 30000 ms pauses only this fiber. After the wait the
                            // attacker is dismissed whatever the fight's outcome, which ends the
                            // persistence set above.
                            GameFiber.Sleep(30000);
                            myPed.Dismiss();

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
}
