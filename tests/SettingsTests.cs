/*
 * Writes INI text to a temporary file, points Settings.INIFile at it and calls LoadSettings, then
 * checks the static Settings fields. The keys reach fields with other names: EasyMode sets
 * ShowBlips, ShowNotifications sets ShowNotifs, Check For Updates sets updateCheck and Block Lost
 * MC sets noLost.
 */
using System.IO;
using Rage;
using Xunit;

namespace GTAComesAlive.Tests
{
    /// <summary>
    /// The INI keys reach their fields, and missing keys keep the defaults.
    /// </summary>
    public class SettingsTests
    {
        static void Load(string text)
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            Settings.INIFile = new InitializationFile(path);
            Settings.LoadSettings();
        }

        [Fact]
        public void EachKeyReachesItsField()
        {
            Load("[Settings]\nCoolDown=45\nEasyMode=true\nShowNotifications=true\nCheck For Updates=false\nBlock Lost MC=true\n");

            Assert.Equal(45, Settings.CoolDown);
            Assert.True(Settings.ShowBlips);
            Assert.True(Settings.ShowNotifs);
            Assert.False(Settings.updateCheck);
            Assert.True(Settings.noLost);
        }

        [Fact]
        public void MissingKeysKeepTheirDefaults()
        {
            Load("[Settings]\nEasyMode=true\n");

            // With only EasyMode given, CoolDown falls back to 180, notifications stay off, the
            // update check stays on and Lost MC stays unblocked.
            Assert.Equal(180, Settings.CoolDown);
            Assert.True(Settings.ShowBlips);
            Assert.False(Settings.ShowNotifs);
            Assert.True(Settings.updateCheck);
            Assert.False(Settings.noLost);
        }
    }
}
