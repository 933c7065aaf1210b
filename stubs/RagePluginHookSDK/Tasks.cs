// Stand-in for RAGE Plugin Hook's SDK (the game and the hook can't run here): ped tasks, which take
// effect at once and are printed to the record, and the flags they take.
using System;

namespace Rage
{
    /// <summary>
    /// A ped's tasks. Those that move the ped or its vehicle do so at once; the others are only
    /// recorded.
    /// </summary>
    public class TaskInvoker
    {
        readonly Ped ped;

        internal TaskInvoker(Ped ped)
        {
            this.ped = ped;
        }

        public Task AimWeaponAt(Entity target, int duration)
        {
            return Record("AimWeaponAt", target, duration);
        }

        public Task ChaseWithGroundVehicle(Ped target)
        {
            return Record("ChaseWithGroundVehicle", target);
        }

        public Task CruiseWithVehicle(float speed, VehicleDrivingFlags flags = VehicleDrivingFlags.None)
        {
            return Record("CruiseWithVehicle", speed, flags);
        }

        public Task CruiseWithVehicle(Vehicle vehicle, float speed, VehicleDrivingFlags flags)
        {
            return Record("CruiseWithVehicle", vehicle, speed, flags);
        }

        /// <summary>Moves the ped's vehicle, with all in it, to the position.</summary>
        public Task DriveToPosition(Vector3 position, float speed, VehicleDrivingFlags flags, float acceptedDistance = 0f)
        {
            if (ped.CurrentVehicle != null)
            {
                ped.CurrentVehicle.Position = position;
            }
            return Record("DriveToPosition", position, speed, flags);
        }

        public Task EnterVehicle(Vehicle vehicle, int timeout, int seatIndex)
        {
            ped.WarpIntoVehicle(vehicle, seatIndex);
            return Record("EnterVehicle", vehicle, seatIndex);
        }

        public Task FightAgainst(Ped target)
        {
            return Record("FightAgainst", target);
        }

        /// <summary>Puts the ped at that distance from the target.</summary>
        public Task GoToOffsetFromEntity(Entity target, float distance, float heading, float speed)
        {
            var at = target.Position;
            ped.Position = new Vector3(at.X + distance, at.Y, at.Z);
            return Record("GoToOffsetFromEntity", target, distance);
        }

        public Task LeaveVehicle(LeaveVehicleFlags flags)
        {
            ped.GetOut();
            return Record("LeaveVehicle", flags);
        }

        public Task PerformDrivingManeuver(VehicleManeuver maneuver)
        {
            return Record("PerformDrivingManeuver", maneuver);
        }

        public Task PlayAnimation(string dictionary, string name, float blendInSpeed, AnimationFlags flags)
        {
            return Record("PlayAnimation", dictionary, name, flags);
        }

        public Task PutHandsUp(int duration, Ped aimingPed)
        {
            return Record("PutHandsUp", duration, aimingPed);
        }

        public Task StandStill(int duration)
        {
            return Record("StandStill", duration);
        }

        public Task Wander()
        {
            return Record("Wander");
        }

        Task Record(string task, params object[] args)
        {
            Game.Print(ped, task, args);
            return new Task();
        }
    }

    /// <summary>A task given to a ped. Tasks take effect at once, so waiting returns at once.</summary>
    public class Task
    {
        public void WaitForCompletion()
        {
        }
    }

    [Flags]
    public enum VehicleDrivingFlags
    {
        None = 0,
        Normal = 1,
        AllowWrongWay = 2,
        AllowMedianCrossing = 4,
        DriveAroundVehicles = 8,
        Emergency = 16,
        IgnorePathFinding = 32,
        YieldToCrossingPedestrians = 64,
    }

    public enum VehicleManeuver
    {
        ApplyHandbrake,
        Burnout,
        Steer_Right,
        SwerveLeft,
        SwerveRight,
    }

    public enum VehicleIndicatorLightsStatus
    {
        Off,
        Both,
    }

    [Flags]
    public enum AnimationFlags
    {
        None = 0,
        Loop = 1,
    }

    public enum LeaveVehicleFlags
    {
        None,
    }

    public enum WeaponHash
    {
        APPistol,
        Bat,
        GolfClub,
        Knife,
        MicroSMG,
        Pistol,
        Pistol50,
        PumpShotgun,
        SawnOffShotgun,
        SniperRifle,
        StunGun,
    }
}
