/*
 * Plugin entry point: it loads settings and may start a fiber that checks for a newer release. It
 * also starts the long-running AmbientEventFiber. That fiber waits 30 seconds and then loops
 * forever: it picks one of 17 events, avoiding the last three picks, runs that event's Main with
 * the player's current character, and then sleeps for the cool-down. Events such as Burnout and
 * Taxi return after setup and continue on their own fibers, so they do not hold up the loop.
 */
using System;
using Rage;
using Darkmyre;
using GTAComesAlive.Ambience;
using Rage.Native;

// The hook loads an assembly as a plugin only when it carries this attribute.
[assembly: Rage.Attributes.Plugin("GTA Comes Alive")]

namespace GTAComesAlive
{
    internal class EntryPoint
    {
        internal static void Main()
        {
            Settings.LoadSettings();

            if (Settings.updateCheck)
            {
                // Runs on its own fiber, so its 20 second wait does not delay the event loop.
                GameFiber.StartNew(delegate
                {
                    GameFiber.Sleep(20000);
                    Version installed = new Version("1.0.0");
                    Version downloaded = new Version(Versioning.GetLatestVersion(11011, false));
                    // The installed version is fixed in code. A notice appears only when the
                    // fetched version is strictly greater.
                    if (downloaded > installed)
                    {
                        Game.DisplayNotification("~b~GTA Comes Alive~w~ update available: ~y~v"
                            + downloaded + "~w~\nVisist lcpdfr.com to download the new version!");
                    }
                });
            }

            // 99 is outside 0 to 16, so the history excludes nothing on the first picks. last1
            // holds the most recent pick.
            int last1 = 99;
            int last2 = 99;
            int last3 = 99;
            // Read once after LoadSettings, so later changes to Settings.CoolDown are not seen.
            // CoolDown is in seconds: the default 180 becomes 180000 ms.
            int sleepTimer = Settings.CoolDown * 1000;
            GameFiber.StartNew(delegate
            {
                GameFiber.Sleep(30000);

                while (true)
                {
                    Ped player = Game.LocalPlayer.Character;
                    int myNumber = Common.gRandom.Next(17);
                    // Steps the pick forward until it differs from the last three picks, and past
                    // Lost MC when it is blocked. Values above 16 wrap to 0, so the loop always
                    // finds a free number.
                    while (((myNumber == last1) || (myNumber == last2)) || (myNumber == last3) || (Settings.noLost && myNumber == 9))
                    {
                        myNumber++;
                        if (myNumber > 16)
                        {
                            myNumber = 0;
                        }
                    }
                    // Shifts the history. For example, with last picks 7, 6 and 5, a draw of 5
                    // steps to 8, and the history becomes 8, 7, 6.
                    last3 = last2;
                    last2 = last1;
                    last1 = myNumber;
                    try
                    {
                        switch (myNumber)
                        {
                            case 0:
                                SpeedingDriver.Main(player);
                                break;
                            case 1:
                                FlatTyre.Main(player);
                                break;
                            case 2:
                                CardiacArrest.Main(player);
                                break;
                            case 3:
                                GTA.Main(player);
                                break;
                            case 4:
                                BlownEngine.Main(player);
                                break;
                            case 5:
                                RoadRage.Main(player);
                                break;
                            case 6:
                                Burnout.Main(player);
                                break;
                            case 7:
                                Murder.Main(player);
                                break;
                            case 8:
                                MicroSleep.Main(player);
                                break;
                            case 9:
                                LostMC.Main(player);
                                break;
                            case 10:
                                Fight.Main(player);
                                break;
                            case 11:
                                Mugging.Main(player);
                                break;
                            case 12:
                                DriveBy.Main(player);
                                break;
                            case 13:
                                HitAndRun.Main(player);
                                break;
                            case 14:
                                Taxi.Main(player);
                                break;
                            case 15:
                                EMS.Main(player);
                                break;
                            case 16:
                                Riot.Main(player);
                                break;
                        }
                    }

                    catch (Exception ex)
                    {
                        // Only exceptions thrown before an event starts its own fiber reach here.
                        // Event fibers log their own exceptions. The loop goes on either way.
                        Game.LogTrivial("Exception in GTA Comes Alive (event " + myNumber + ") " + ex.Message);
                    }

                    // The cool-down applies after every pick, including ones whose event found
                    // nothing to do or failed.
                    GameFiber.Sleep(sleepTimer);
                }
            }, "AmbientEventFiber");
        }
    }
}
