using System;
using System.Globalization;
using System.Linq;
using Rage;

namespace Darkmyre
{
    /// <summary>
    /// A known place on the map and the tags that say what kind of place it is (ems, residential,
    /// commercial, hookers, transit).
    /// </summary>
    public class ExtendedSpawnPoint
    {
        public ExtendedSpawnPoint(Vector3 position, string[] tags)
        {
            Position = position;
            Tags = tags;
        }

        public Vector3 Position { get; }
        public string[] Tags { get; }

        /// <summary>Reads a line of the spawn data: tags separated by commas, then x y z.</summary>
        internal static ExtendedSpawnPoint Parse(string line)
        {
            var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            var xyz = parts.Skip(1).Select(p => float.Parse(p, CultureInfo.InvariantCulture)).ToArray();
            return new ExtendedSpawnPoint(new Vector3(xyz[0], xyz[1], xyz[2]), parts[0].Split(','));
        }
    }
}
