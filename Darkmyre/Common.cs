using System;

namespace Darkmyre
{
    /// <summary>
    /// State shared by everything that uses the library.
    /// </summary>
    public static class Common
    {
        // One generator for every event, so picks made in quick succession still differ.
        public static Random gRandom = new Random();
    }
}
