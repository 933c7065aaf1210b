// Stand-in for RAGE Plugin Hook's SDK (the game and the hook can't run here): the one world of peds and
// vehicles, and the positions in it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Rage
{
    /// <summary>Every ped and vehicle made, until the game is reset.</summary>
    public static class World
    {
        static readonly List<Entity> entities = new List<Entity>();

        /// <summary>The game would snap the point to the nearest street; this world has no streets.</summary>
        public static Vector3 GetNextPositionOnStreet(Vector3 position)
        {
            return position;
        }

        public static Ped[] GetAllPeds()
        {
            return entities.OfType<Ped>().ToArray();
        }

        public static Vehicle[] GetAllVehicles()
        {
            return entities.OfType<Vehicle>().ToArray();
        }

        internal static int Add(Entity entity)
        {
            entities.Add(entity);
            return entities.Count;
        }

        internal static bool Contains(Entity entity)
        {
            return entities.Contains(entity);
        }

        /// <summary>The nearest others to an entity, nearest first.</summary>
        internal static T[] Nearest<T>(Entity from, int count) where T : Entity
        {
            return entities.OfType<T>().Where(e => e != from).OrderBy(e => e.DistanceTo(from.Position)).Take(count).ToArray();
        }

        internal static void Clear()
        {
            entities.Clear();
        }
    }

    /// <summary>A point in the world.</summary>
    public struct Vector3
    {
        static readonly Random random = new Random();
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float DistanceTo(Vector3 other)
        {
            return (float)Math.Sqrt((X - other.X) * (X - other.X) + (Y - other.Y) * (Y - other.Y) + (Z - other.Z) * (Z - other.Z));
        }

        /// <summary>A point at that distance in a random direction on the ground plane.</summary>
        public Vector3 Around(float distance)
        {
            double angle = random.NextDouble() * 2 * Math.PI;
            return new Vector3(X + distance * (float)Math.Cos(angle), Y + distance * (float)Math.Sin(angle), Z);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.#}, {1:0.#}, {2:0.#})", X, Y, Z);
        }
    }

    /// <summary>A model, named in upper case as the game reports it.</summary>
    public struct Model
    {
        public Model(string name)
        {
            Name = name.ToUpperInvariant();
        }

        public string Name { get; }
    }
}
