using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Rage;

namespace Darkmyre
{
    /// <summary>
    /// Helpers the ambient events call: marking a ped on the map and finding places to spawn or
    /// drive to.
    /// </summary>
    public static class Do
    {
        // The spawn data ships beside the library and is read once, on first use.
        static readonly Lazy<List<ExtendedSpawnPoint>> spawnPoints = new Lazy<List<ExtendedSpawnPoint>>(() =>
            File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DarkmyreSpawns.txt"))
                .Where(line => line.Trim().Length > 0 && !line.StartsWith("#"))
                .Select(ExtendedSpawnPoint.Parse).ToList());

        /// <summary>Shows a blip on the ped for a few seconds of game time. A ped that is not there gets none.</summary>
        public static void BlipPing(Ped ped)
        {
            if (!ped.Exists())
            {
                return;
            }
            var blip = new Blip(ped);
            GameFiber.StartNew(delegate
            {
                GameFiber.Sleep(5000);
                blip.Delete();
            }, "BlipPing");
        }

        /// <summary>A point on the street in a random direction, between min and max from around.</summary>
        public static Vector3 GetRandomSpawnPoint(float minDistance, float maxDistance, Vector3 around)
        {
            var distance = minDistance + (float)Common.gRandom.NextDouble() * (maxDistance - minDistance);
            return World.GetNextPositionOnStreet(around.Around(distance));
        }

        /// <summary>The spawn point with the tag that is nearest to the position.</summary>
        public static ExtendedSpawnPoint GetNearestSpawn(string tag, Vector3 position)
        {
            return spawnPoints.Value.Where(s => s.Tags.Contains(tag)).OrderBy(s => s.Position.DistanceTo(position)).FirstOrDefault();
        }

        /// <summary>
        /// A random spawn point that carries the tag or one of the other tags, between min and max
        /// from the player; null when none is.
        /// </summary>
        public static ExtendedSpawnPoint GetExtendedSpawn(string tag, float minDistance, float maxDistance, params string[] tags)
        {
            var player = Game.LocalPlayer.Character.Position;
            var fits = spawnPoints.Value.Where(s => s.Tags.Any(t => t == tag || tags.Contains(t)))
                .Where(s => s.Position.DistanceTo(player) >= minDistance && s.Position.DistanceTo(player) <= maxDistance).ToList();
            return fits.Count == 0 ? null : fits[Common.gRandom.Next(fits.Count)];
        }
    }
}
