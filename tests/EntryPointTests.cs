/*
 * Each test starts the plugin through the stubbed hook, moves game time on, and then reads
 * Game.Record. The record's "[MM:SS]" prefixes are how timing is checked, and its lines are how
 * the notices, logs and events are checked.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Rage;
using Xunit;
using static GTAComesAlive.Tests.TestWorld;

namespace GTAComesAlive.Tests
{
    /// <summary>
    /// The plugin as the hook starts it: the update check and the event loop.
    /// </summary>
    public class EntryPointTests
    {
        [Fact]
        public void ANewerVersionIsAnnouncedTwentySecondsAfterLoad()
        {
            Start();
            Load("Check For Updates=true", "1.0.1");
            Game.MoveTimeOn(25000);

            // The "[00:20]" prefix is minutes and seconds of game time, so this matches the notice
            // printed at 20000 ms, inside the 25000 ms run.
            Assert.Contains(Game.Record, line => line.StartsWith("[00:20]") && line.Contains("update available: ~y~v1.0.1"));
        }

        [Theory]
        [InlineData("true", "1.0.0")]
        [InlineData("false", "1.0.1")]
        public void NothingIsShownForTheSameVersionOrWithTheCheckOff(string check, string version)
        {
            Start();
            Load("Check For Updates=" + check, version);
            Game.MoveTimeOn(25000);

            Assert.False(Recorded("update available"));
        }

        [Fact]
        public void AFailedLookupIsLoggedAndTheFirstEventStillComesThirtySecondsAfterLoad()
        {
            Start();
            Street();
            Load("Check For Updates=true", null);
            Game.MoveTimeOn(31000);

            Assert.True(Recorded("version lookup for download 11011 failed"));
            // Together with the next check, this pins every event notice to the round at 30 s, so
            // the failed lookup neither delays the first event nor adds another before it.
            Assert.DoesNotContain(Game.Record, line => line.Contains("GTA Comes Alive:~w~") && !line.StartsWith("[00:30]"));
            Assert.Contains(Game.Record, line => line.StartsWith("[00:30]") && line.Contains("GTA Comes Alive:~w~"));
        }

        [Theory]
        [InlineData("false", 17)]
        [InlineData("true", 16)]
        public void EveryEventRunsNeverOneOfTheLastThreeAndLostMCOnlyWhenNotBlocked(string blockLostMC, int kinds)
        {
            Start();
            Street();
            Load("CoolDown=1\nCheck For Updates=false\nBlock Lost MC=" + blockLostMC);
            // 330000 ms is 5 min 30 s, which leaves 300 one-second rounds after the first one at
            // 30 s.
            Game.MoveTimeOn(330000);

            // A round a second: each event names itself once, in its round.
            var events = Game.Record.Where(line => line.Contains("notification: ~g~GTA Comes Alive:~w~ ")).Select(line => new
            {
                Second = int.Parse(line.Substring(1, 2)) * 60 + int.Parse(line.Substring(4, 2)),
                Name = line.Substring(line.IndexOf("~w~ ") + 4),
            }).ToList();
            // Second was parsed from the "[MM:SS]" prefix, so "[05:30]" gives 5 * 60 + 30 = 330.
            Assert.Equal(kinds, events.Select(e => e.Name).Distinct().Count());
            Assert.Equal(blockLostMC == "false", events.Any(e => e.Name == "Lost MC!"));
            foreach (var earlier in events)
            {
                // For each event, the same name may not come back within the next three seconds,
                // which is the next three rounds.
                Assert.DoesNotContain(events, later => later.Second > earlier.Second && later.Second - earlier.Second <= 3 && later.Name == earlier.Name);
            }
        }

        [Fact]
        public void AnEventThatThrowsIsLoggedWithItsNumberAndTheLoopGoesOn()
        {
            Start();
            // With no player ped, every event throws.
            Game.LocalPlayer.Character = null;
            Load("CoolDown=1\nCheck For Updates=false");
            Game.MoveTimeOn(35000);

            // Rounds at 30 to 35 s.
            Assert.Equal(6, Game.Record.Count(line => Regex.IsMatch(line, @"Exception in GTA Comes Alive \(event \d+\) ")));
        }
    }
}
