/*
 * Turns the on-foot peds near the player into fighting pairs, blocking their permanent events and
 * letting them attack friendlies. Peds in vehicles are skipped. The notice is shown whenever the
 * nearby list is non-empty, even if no ped is on foot.
 */
using System;

using Rage;
using Rage.Native;

using System.Linq;
using Darkmyre;

namespace GTAComesAlive.Ambience
{
    class Riot
    {
        internal static void Main(Ped player)
        {

            var nearbyPeds = player.GetNearbyPeds(16);
            var count = 0;
            Ped myPed = null;

            if (nearbyPeds.Count() > 0)
            {
                if (Settings.ShowNotifs)
                {
                    Game.DisplayNotification("~g~GTA Comes Alive:~w~ Riot!");
                }

                foreach (var p in nearbyPeds)
                {
                    if (!p.IsInAnyVehicle(false))
                    {
                        count++;
                        p.BlockPermanentEvents = true;
                        p.CanAttackFriendlies = true;
                        // count alternates 1, 2 and then resets. With five peds on foot, the
                        // second attacks the first, the fourth attacks the third, and the fifth is
                        // left as an unpaired target.
                        if (count == 1)
                        {
                            myPed = p;
                        }
                        else
                        {
                            p.Tasks.FightAgainst(myPed);
                            count = 0;
                        }
                        if (Settings.ShowBlips)
                        {
                            Do.BlipPing(p);
                        }

                    }
                }
            }

        }
    }
}
