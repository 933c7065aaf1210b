// Stand-in for RAGE Plugin Hook's SDK (the game and the hook can't run here): peds, vehicles and blips
// that keep the state the plugin reads back.
using System.Collections.Generic;
using System.Linq;

namespace Rage
{
    /// <summary>A ped or vehicle in the world. What the plugin makes starts persistent.</summary>
    public abstract class Entity
    {
        readonly string kind;

        protected Entity(string kind, string model, Vector3 position)
        {
            this.kind = kind;
            Model = new Model(model);
            Position = position;
            IsPersistent = true;
            Handle = World.Add(this);
            Game.Print("made " + this + " at " + position);
        }

        public int Handle { get; }
        public Model Model { get; }
        public virtual Vector3 Position { get; set; }
        public bool IsPersistent { get; private set; }

        public float DistanceTo(Vector3 position)
        {
            return Position.DistanceTo(position);
        }

        public void MakePersistent()
        {
            IsPersistent = true;
        }

        public void Dismiss()
        {
            IsPersistent = false;
            Game.Print(this + " dismissed");
        }

        public override string ToString()
        {
            return kind + " " + Handle + " (" + Model.Name + ")";
        }
    }

    /// <summary>Exists, as the SDK offers it: false for null and for what is no longer in the world.</summary>
    public static class EntityExtensions
    {
        public static bool Exists(this Entity entity)
        {
            return entity != null && World.Contains(entity);
        }
    }

    /// <summary>A ped. Seated, it is where its vehicle is.</summary>
    public class Ped : Entity
    {
        int seat;

        /// <summary>
        /// The heading argument is ignored here, while the SDK spawns the ped facing that heading.
        /// </summary>
        public Ped(string model, Vector3 position, float heading) : base("ped", model, position)
        {
            Tasks = new TaskInvoker(this);
            Inventory = new WeaponInventory();
        }

        public override Vector3 Position
        {
            get { return CurrentVehicle != null ? CurrentVehicle.Position : base.Position; }
            set { base.Position = value; }
        }

        public TaskInvoker Tasks { get; }
        public WeaponInventory Inventory { get; }
        public Vehicle CurrentVehicle { get; private set; }
        public Vehicle LastVehicle { get; private set; }
        public bool IsDead { get; private set; }
        public string RelationshipGroup { get; set; }
        public bool BlockPermanentEvents { get; set; }
        public bool CanAttackFriendlies { get; set; }

        public bool IsHuman
        {
            get { return !Model.Name.StartsWith("A_C_"); }
        }

        /// <summary>
        /// The atGetIn argument is ignored here, while in the SDK true also counts a ped that is
        /// still getting into a vehicle.
        /// </summary>
        public bool IsInAnyVehicle(bool atGetIn)
        {
            return CurrentVehicle != null;
        }

        public Ped[] GetNearbyPeds(int maximumCount)
        {
            return World.Nearest<Ped>(this, maximumCount);
        }

        public Vehicle[] GetNearbyVehicles(int maximumCount)
        {
            return World.Nearest<Vehicle>(this, maximumCount);
        }

        public void Kill()
        {
            // Here Kill only sets IsDead and prints, while in the game the ped actually dies.
            IsDead = true;
            Game.Print(this + " killed");
        }

        /// <summary>Seats the ped (-1 is the driver's seat); whoever sat there gets out.</summary>
        public void WarpIntoVehicle(Vehicle vehicle, int seatIndex)
        {
            Ped sitting;
            if (vehicle.Seats.TryGetValue(seatIndex, out sitting))
            {
                sitting.GetOut();
            }
            GetOut();
            vehicle.Seats[seatIndex] = this;
            seat = seatIndex;
            CurrentVehicle = LastVehicle = vehicle;
        }

        /// <summary>Sets the ped down beside its vehicle.</summary>
        internal void GetOut()
        {
            if (CurrentVehicle == null)
            {
                return;
            }
            var at = CurrentVehicle.Position;
            base.Position = new Vector3(at.X + 2, at.Y, at.Z);
            CurrentVehicle.Seats.Remove(seat);
            CurrentVehicle = null;
        }
    }

    /// <summary>A vehicle and who sits in it.</summary>
    public class Vehicle : Entity
    {
        internal readonly Dictionary<int, Ped> Seats = new Dictionary<int, Ped>();

        public Vehicle(string model, Vector3 position) : base("vehicle", model, position)
        {
        }

        public float EngineHealth { get; set; } = 1000f;
        public bool IsDriveable { get; set; } = true;
        public bool IsSirenOn { get; set; }
        public bool IsSirenSilent { get; set; }
        public VehicleIndicatorLightsStatus IndicatorLightsStatus { get; set; }

        public Ped Driver
        {
            get
            {
                Ped driver;
                return Seats.TryGetValue(-1, out driver) ? driver : null;
            }
        }

        public bool HasDriver
        {
            get { return Driver != null; }
        }

        public bool HasPassengers
        {
            get { return Seats.Keys.Any(seat => seat >= 0); }
        }

        public bool IsPoliceVehicle
        {
            get { return new[] { "POLICE", "SHERIFF", "FBI" }.Any(Model.Name.StartsWith); }
        }
    }

    /// <summary>A map marker on an entity.</summary>
    public class Blip
    {
        readonly Entity entity;

        public Blip(Entity entity)
        {
            this.entity = entity;
            Game.Print("blip on " + entity);
        }

        public void Delete()
        {
            Game.Print("blip on " + entity + " deleted");
        }
    }

    /// <summary>The weapons given to a ped.</summary>
    public class WeaponInventory
    {
        public readonly List<WeaponHash> Weapons = new List<WeaponHash>();

        /// <summary>
        /// The ammo count and equipNow are ignored here, while the SDK gives that much ammo and can
        /// equip the weapon at once.
        /// </summary>
        public void GiveNewWeapon(WeaponHash weapon, short ammoCount, bool equipNow)
        {
            Weapons.Add(weapon);
        }
    }
}
