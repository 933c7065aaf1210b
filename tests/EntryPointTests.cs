using Rage;
using Xunit;
using static GTAComesAlive.Tests.TestWorld;

namespace GTAComesAlive.Tests
{
    /// <summary>
    /// The plugin as the hook starts it: the update check, and the event loop's first event.
    /// </summary>
    public class EntryPointTests
    {
        [Fact]
        public void ANewerVersionIsAnnouncedTwentySecondsAfterLoad()
        {
            Start();
            Load("Check For Updates=true", "1.0.1");
            Game.MoveTimeOn(25000);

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
            Assert.DoesNotContain(Game.Record, line => line.Contains("GTA Comes Alive:~w~") && !line.StartsWith("[00:30]"));
            Assert.Contains(Game.Record, line => line.StartsWith("[00:30]") && line.Contains("GTA Comes Alive:~w~"));
        }
    }
}
