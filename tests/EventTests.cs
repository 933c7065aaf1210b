/*
 * Runs each ambient event's Main against a small world built with TestWorld, advances game time
 * with Game.MoveTimeOn so that waits inside the events finish, and then checks the lines written
 * to Game.Record along with the resulting ped and vehicle state. Every test begins with Start,
 * which resets the game, reseeds Common.gRandom with 7 and puts the player at the origin, so
 * random draws from Common.gRandom repeat in the same order on every run. OnFoot peds stand at y =
 * 10 and Car vehicles sit at y = 0, each at the given x, so their distances follow from those
 * coordinates. Recorded matches any line containing the text, while the time-stamped checks
 * compare whole lines.
 */
using System.Linq;
using Darkmyre;
using GTAComesAlive.Ambience;
using Rage;
using Xunit;
using static GTAComesAlive.Tests.TestWorld;

namespace GTAComesAlive.Tests
{
    /// <summary>
    /// Each ambient event, called as the event loop calls it, on a small stand-in world; game time
    /// then moves on until its fibers end.
    /// </summary>
    public class EventTests
    {
        [Fact]
        public void SpeedingDriverCruisesRecklesslyAt70()
        {
            var player = Start();
            var car = Car(10);

            SpeedingDriver.Main(player);
            // One second of game time lets any fiber the event started run before the record is
            // read.
            Game.MoveTimeOn(1000);

            Assert.True(Recorded(car.Driver + " CruiseWithVehicle 70 AllowWrongWay, AllowMedianCrossing"));
        }

        [Fact]
        public void FlatTyreBurstsATyreAndTheDriverPullsOver()
        {
            var player = Start();
            var car = Car(10);

            // No time is moved on, so the burst, the loss of control and both maneuvers must be
            // recorded during the Main call itself.
            FlatTyre.Main(player);

            Assert.True(Recorded("native SET_VEHICLE_TYRE_BURST " + car));
            Assert.True(Recorded("native SET_VEHICLE_OUT_OF_CONTROL " + car));
            Assert.True(Recorded(car.Driver + " PerformDrivingManeuver ApplyHandbrake"));
            Assert.True(Recorded(car.Driver + " PerformDrivingManeuver Steer_Right"));
        }

        [Fact]
        public void CardiacArrestKillsADriverButNotInThePlayersLastVehicle()
        {
            var player = Start();
            var last = Car(5);
            // Seat 0 puts the player in this car as a passenger, so the car's own driver stays at
            // the wheel.
            player.WarpIntoVehicle(last, 0);
            var other = Car(20);

            // The calls are repeated to give the event many chances to pick a driver, and the
            // driver of the player's car must survive every one of them.
            for (int i = 0; i < 20; i++)
            {
                CardiacArrest.Main(player);
            }

            Assert.True(other.Driver.IsDead);
            Assert.False(last.Driver.IsDead);
        }

        [Fact]
        public void GTAThiefTakesTheNearestCarAndDrivesOff()
        {
            var player = Start();
            var thief = OnFoot(5);
            var car = Car(10);
            var owner = car.Driver;
            // From the thief at (5, 10), the car at x = 10 is about 11.2 away and this one is
            // about 95.5 away, so the thief has to take the nearer car and not just any car.
            Car(100);

            GTA.Main(player);
            Game.MoveTimeOn(1000);

            // The owner is first told to cruise at speed 0 and ends up outside any vehicle, while
            // the thief takes the seat and cruises off at 50 without being kept persistent.
            Assert.True(Recorded(owner + " CruiseWithVehicle 0"));
            Assert.Same(thief, car.Driver);
            Assert.False(owner.IsInAnyVehicle(false));
            Assert.True(Recorded(thief + " CruiseWithVehicle " + car + " 50"));
            Assert.False(thief.IsPersistent);
        }

        [Fact]
        public void BlownEngineStrandsTheCarWithHazardLights()
        {
            var player = Start();
            var car = Car(10);

            BlownEngine.Main(player);

            Assert.Equal(0f, car.EngineHealth);
            Assert.False(car.IsDriveable);
            Assert.Equal(VehicleIndicatorLightsStatus.Both, car.IndicatorLightsStatus);
            Assert.True(Recorded("native SET_VEHICLE_OUT_OF_CONTROL " + car));
        }

        [Fact]
        public void RoadRageDriverChasesAnotherButNeverFromAPoliceCar()
        {
            var player = Start();
            var car = Car(10);
            // The police car is 20 units from the civilian car, and repeated calls give the event
            // many chances to pick a chaser, but a police driver must never be the one that
            // chases.
            var police = Car(-10, "police", "s_m_y_cop_01");

            for (int i = 0; i < 10; i++)
            {
                RoadRage.Main(player);
            }
            Game.MoveTimeOn(1000);

            Assert.True(Recorded(car.Driver + " ChaseWithGroundVehicle " + police.Driver));
            Assert.False(Recorded(police.Driver + " ChaseWithGroundVehicle"));
        }

        [Fact]
        public void BurnoutThenCruisesOnSixSecondsLater()
        {
            var player = Start();
            var car = Car(10);

            Burnout.Main(player);
            // Seven seconds covers the six-second wait, and the bracketed prefix reads [00:06]
            // once six seconds of game time have passed.
            Game.MoveTimeOn(7000);

            Assert.Contains("[00:00] " + car.Driver + " PerformDrivingManeuver Burnout", Game.Record);
            Assert.Contains("[00:06] " + car.Driver + " CruiseWithVehicle 50 None", Game.Record);
        }

        [Fact]
        public void MurderArmsTheAttackerWithAnyOfElevenWeaponsAndReleasesItAfter30Seconds()
        {
            var player = Start();
            // The victim is nearer the player than the attacker is, and farther from the attacker than the player.
            var victim = OnFoot(-9);
            // Worked through from the origin: the victim is about 13.5 away and the attacker about
            // 14.1, while the victim is 19 from the attacker.
            var attacker = OnFoot(10);

            // Two hundred calls with seed 7 are enough for the random weapon choice to give eleven
            // distinct weapons to the attacker.
            for (int i = 0; i < 200; i++)
            {
                Murder.Main(player);
            }
            Game.MoveTimeOn(29000);

            Assert.Equal(11, attacker.Inventory.Weapons.Distinct().Count());
            Assert.True(Recorded("native TASK_COMBAT_PED " + attacker + " " + victim));
            Assert.True(attacker.IsPersistent);
            // At 29 seconds the attacker is still persistent, and two more seconds take it past
            // the 30-second release.
            Game.MoveTimeOn(2000);
            Assert.False(attacker.IsPersistent);
        }

        [Fact]
        public void MicroSleepSwervesLeftThenRightThenSlowsTo10()
        {
            var player = Start();
            var car = Car(10);

            MicroSleep.Main(player);
            Game.MoveTimeOn(4000);

            var driver = car.Driver.ToString();
            // The filter on "] " plus the driver keeps only lines that begin with this driver,
            // leaving out native lines that merely mention it, and the whole sequence must match
            // in order, with the slow cruise three seconds in.
            Assert.Equal(new[]
            {
                "[00:00] " + driver + " CruiseWithVehicle 30 IgnorePathFinding",
                "[00:00] " + driver + " PerformDrivingManeuver SwerveLeft",
                "[00:00] " + driver + " PerformDrivingManeuver SwerveRight",
                "[00:03] " + driver + " CruiseWithVehicle 10 None",
            }, Game.Record.Where(line => line.Contains("] " + driver)));
        }

        [Fact]
        public void LostMCThreeArmedBikersRideToAPointFarAway()
        {
            var player = Start();

            LostMC.Main(player);
            Game.MoveTimeOn(1000);

            // The bikers are found by model name, and each must be in the Lost gang group, carry
            // one weapon and ride a Hexer 300 to 800 units from the player.
            var bikers = World.GetAllPeds().Where(p => p.Model.Name == "G_M_Y_LOST_01").ToList();
            Assert.Equal(3, bikers.Count);
            Assert.All(bikers, biker =>
            {
                Assert.Equal("AMBIENT_GANG_LOST", biker.RelationshipGroup);
                Assert.Single(biker.Inventory.Weapons);
                Assert.Equal("HEXER", biker.CurrentVehicle.Model.Name);
                Assert.InRange(biker.DistanceTo(player.Position), 300f, 800f);
                Assert.False(biker.IsPersistent);
            });
        }

        [Fact]
        public void FightTwoCiviliansOnFootFightButNoCop()
        {
            var player = Start();
            var first = OnFoot(5);
            // The cop at x = 8 stands between the civilians at 5 and 10, so the fight must skip
            // the COP group and pair the two civilians around it.
            var cop = OnFoot(8, "COP");
            var second = OnFoot(10);

            Fight.Main(player);
            Game.MoveTimeOn(1000);

            Assert.True(Recorded(first + " FightAgainst " + second));
            Assert.True(Recorded(second + " FightAgainst " + first));
            Assert.DoesNotContain(Game.Record, line => line.Contains("FightAgainst") && line.Contains(cop.ToString()));
            Assert.False(first.IsPersistent || second.IsPersistent);
        }

        [Fact]
        public void MuggingHoldsUpTheVictimForNineSecondsThenTheVictimFlees()
        {
            var player = Start();
            var victim = OnFoot(5);
            var mugger = OnFoot(10);

            Mugging.Main(player);
            Game.MoveTimeOn(1000);

            Assert.Equal(WeaponHash.Pistol, mugger.Inventory.Weapons.Single());
            // The mugger must end two units from the victim, checked to three decimal places.
            Assert.Equal(2f, mugger.DistanceTo(victim.Position), 3);
            // Both the hold-up and the aim last 9000 ms, and then the victim is told to flee from
            // the mugger.
            Assert.True(Recorded(victim + " PutHandsUp 9000 " + mugger));
            Assert.True(Recorded(mugger + " AimWeaponAt " + victim + " 9000"));
            Assert.True(Recorded("native TASK_REACT_AND_FLEE_PED " + victim + " " + mugger));
        }

        [Fact]
        public void DriveByDriverShootsAtAPedOnFootForFiveSecondsThenFlees()
        {
            var player = Start();
            var target = OnFoot(30);
            var car = Car(10);
            var shooter = car.Driver;

            DriveBy.Main(player);
            Game.MoveTimeOn(16000);

            // After sixteen seconds the car must be at the target's position, to three decimal
            // places.
            Assert.Equal(0f, car.DistanceTo(target.Position), 3);
            Assert.Contains(WeaponHash.MicroSMG, shooter.Inventory.Weapons);
            // The drive-by is recorded at once with the full-auto firing pattern hash, and the
            // shooter switches to cruising at 60 five seconds later.
            Assert.Contains("[00:00] native TASK_DRIVE_BY " + shooter + " " + target + " 0 0 0 0 50 100 1 " + Game.GetHashKey("firing_pattern_full_auto"), Game.Record);
            Assert.Contains(Game.Record, line => line.StartsWith("[00:05] " + shooter + " CruiseWithVehicle 60"));
            Assert.False(shooter.IsPersistent || target.IsPersistent);
        }

        [Fact]
        public void HitAndRunDriverDrivesAtAPedOnFootThenFleesForTenSeconds()
        {
            var player = Start();
            var target = OnFoot(30);
            var car = Car(10);
            var driver = car.Driver;

            HitAndRun.Main(player);
            Game.MoveTimeOn(11000);

            Assert.Equal(0f, car.DistanceTo(target.Position), 3);
            Assert.Contains(Game.Record, line => line.StartsWith("[00:00] " + driver + " CruiseWithVehicle 60"));
            // The driver is dismissed ten seconds in, so moving on eleven seconds is enough to see
            // that line.
            Assert.Contains("[00:10] " + driver + " dismissed", Game.Record);
        }

        [Fact]
        public void TaxiCarriesAWavingPedToASpawnFarAway()
        {
            var player = Start();
            var fare = OnFoot(5);
            var taxi = Car(10, "taxi");

            Taxi.Main(player);
            Game.MoveTimeOn(1000);

            Assert.True(Recorded(fare + " PlayAnimation friends@frj@ig_1 wave_a Loop"));
            Assert.InRange(taxi.DistanceTo(player.Position), 200f, 2000f);
            // The taxi must sit within 0.01 of the nearest spawn for at least one of these four
            // tags, which means it was placed on such a spawn.
            Assert.Contains(new[] { "residential", "commercial", "hookers", "transit" },
                tag => Do.GetNearestSpawn(tag, taxi.Position).Position.DistanceTo(taxi.Position) < 0.01f);
            Assert.Same(taxi, fare.LastVehicle);
            Assert.False(fare.IsInAnyVehicle(false));
            Assert.False(fare.IsPersistent);
        }

        [Fact]
        public void EMSAmbulanceDrivesFromTheNearestHospitalToNearThePlayerWithItsSiren()
        {
            var player = Start();

            EMS.Main(player);
            Game.MoveTimeOn(3000);

            // The ambulance is the only vehicle in the world, and the second medic is taken as the
            // last ped that World.GetAllPeds returns.
            var ambulance = World.GetAllVehicles().Single();
            var medics = new[] { ambulance.Driver, World.GetAllPeds().Last() };
            Assert.InRange(ambulance.DistanceTo(player.Position), 75f, 150f);
            // The creation line must name the ems spawn nearest the ambulance's current spot, and
            // by three seconds the ambulance must be 75 to 150 units from the player.
            Assert.True(Recorded("made " + ambulance + " at " + Do.GetNearestSpawn("ems", ambulance.Position).Position));
            Assert.All(medics, medic => Assert.Equal("MEDIC", medic.RelationshipGroup));
            Assert.True(ambulance.HasPassengers);
            Assert.True(ambulance.IsSirenOn && ambulance.IsSirenSilent);
            Assert.False(ambulance.IsPersistent || medics.Any(medic => medic.IsPersistent));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RiotPairsOffThePedsOnFootAndPingsBlipsOnlyInEasyMode(bool easyMode)
        {
            var player = Start();
            // This is set after Start, which turns blips off, so the two cases differ only in this
            // flag.
            Settings.ShowBlips = easyMode;
            var peds = new[] { OnFoot(5), OnFoot(6), OnFoot(7), OnFoot(8) };

            Riot.Main(player);

            // With peds at x = 5, 6, 7 and 8, the second must fight the first and the fourth must
            // fight the third.
            Assert.True(Recorded(peds[1] + " FightAgainst " + peds[0]));
            Assert.True(Recorded(peds[3] + " FightAgainst " + peds[2]));
            // The result has to equal easyMode, so "blip on" must appear when blips are shown and
            // must be absent otherwise.
            Assert.Equal(easyMode, Recorded("blip on"));
        }

        [Fact]
        public void GTALogsThatItFoundNoCar()
        {
            var player = Start();
            OnFoot(5);

            // The only ped is on foot and there is no car anywhere, so the event can only log that
            // it found none.
            GTA.Main(player);

            Assert.True(Recorded("Ambient Event GTA failed to find a car!"));
        }

        [Fact]
        public void EventsStartNothingWithNoOneNearNoOneOnFootOrNoTaxiAndNoSecondPedOnFoot()
        {
            var player = Start();
            // No one near.
            FlatTyre.Main(player);
            CardiacArrest.Main(player);
            BlownEngine.Main(player);
            RoadRage.Main(player);
            Burnout.Main(player);
            Murder.Main(player);
            MicroSleep.Main(player);
            Fight.Main(player);
            Mugging.Main(player);
            DriveBy.Main(player);
            HitAndRun.Main(player);
            // A driver alone is no ped on foot to attack with, or to steal a car.
            Car(10);
            Murder.Main(player);
            GTA.Main(player);
            // A single ped on foot gives no taxi, no second fighter and no one to mug it.
            OnFoot(5);

            Taxi.Main(player);
            Fight.Main(player);
            Mugging.Main(player);
            Game.MoveTimeOn(1000);

            // Only creation lines may appear, so none of the calls above recorded a task, a native
            // call or a message.
            Assert.All(Game.Record, line => Assert.Contains("made ", line));
        }
    }
}
