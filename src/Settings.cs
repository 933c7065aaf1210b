/*
 * Holds the plugin options as static fields and fills them from Plugins\GTAComesAlive.ini when
 * LoadSettings runs. Each read's default matches the field's initializer, so a missing key leaves
 * the same value.
 */
using Rage;

namespace GTAComesAlive
{
    internal static class Settings
    {
        internal static InitializationFile INIFile = new InitializationFile("Plugins\\GTAComesAlive.ini");
        internal static int CoolDown = 180;
        internal static bool ShowBlips = false;
        internal static bool ShowNotifs = false;
        internal static bool updateCheck = true;
        internal static bool noLost = false;

        internal static void LoadSettings()
        {
            CoolDown = INIFile.ReadInt16("Settings", "CoolDown", 180);
            // ShowBlips is read from the EasyMode key, not from a key with its own name.
            ShowBlips = INIFile.ReadBoolean("Settings", "EasyMode", false);
            ShowNotifs = INIFile.ReadBoolean("Settings", "ShowNotifications", false);
            updateCheck = INIFile.ReadBoolean("Settings", "Check For Updates", true);
            noLost = INIFile.ReadBoolean("Settings", "Block Lost MC", false);
        }
    }
}
