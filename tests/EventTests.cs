using GTAComesAlive.Ambience;
using Rage;
using Xunit;
using static GTAComesAlive.Tests.TestWorld;

namespace GTAComesAlive.Tests
{
    /// <summary>
    /// Each ambient event, called as the event loop calls it, on a small stand-in world.
    /// </summary>
    public class EventTests
    {
        [Fact]
        public void CardiacArrestKillsADriverButNotInThePlayersLastVehicle()
        {
            var player = Start();
            var last = Car(5);
            player.WarpIntoVehicle(last, 0);
            var other = Car(20);

            for (int i = 0; i < 20; i++)
            {
                CardiacArrest.Main(player);
            }

            Assert.True(other.Driver.IsDead);
            Assert.False(last.Driver.IsDead);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RiotPingsBlipsOnlyInEasyMode(bool easyMode)
        {
            var player = Start();
            Settings.ShowBlips = easyMode;
            OnFoot(5);
            OnFoot(-5);

            Riot.Main(player);

            Assert.Equal(easyMode, Recorded("blip on"));
            Assert.True(Recorded("FightAgainst"));
        }
    }
}
