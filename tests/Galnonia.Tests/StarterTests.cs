/*
 * Checks that StartMB.GetAutoRun in mb_starter follows settings.xml. Cases are a missing file,
 * False, True, the right element under a different root, and text that is not a boolean.
 * WithSettings deletes any existing file, writes the given XML, runs the check and deletes the
 * file again.
 */
using System;
using System.IO;
using mb_starter;
using Xunit;

namespace Galnonia.Tests
{
    // StartMB.GetAutoRun reads ApplicationData/RalvaRen/settings.xml; the test command points
    // ApplicationData at a folder of its own (Mono takes it from XDG_CONFIG_HOME).
    [Collection("ApplicationData")]
    public class StarterTests
    {
        private static void WithSettings(string xml, Action check)
        {
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RalvaRen", "settings.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.Delete(file);
            try
            {
                // A null xml leaves the file absent, which covers the missing-file case.
                if (xml != null) File.WriteAllText(file, xml);
                check();
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void AutoRunFollowsTheSettingsFile()
        {
            WithSettings(null, () => Assert.True(StartMB.GetAutoRun()));
            WithSettings("<Settings><AutoRun IsAutoRun=\"False\"/></Settings>", () => Assert.False(StartMB.GetAutoRun()));
            WithSettings("<Settings><AutoRun IsAutoRun=\"True\"/></Settings>", () => Assert.True(StartMB.GetAutoRun()));
            // An AutoRun element under a root other than Settings is ignored, so the default of
            // true applies.
            WithSettings("<Other><AutoRun IsAutoRun=\"False\"/></Other>", () => Assert.True(StartMB.GetAutoRun()));
        }

        [Fact]
        public void BadAutoRunTextThrowsSoStartLaunchesNothing()
        {
            // Unlike Settings.GetAutoRun, which falls back to true, the starter lets an unparsable
            // value throw FormatException.
            WithSettings("<Settings><AutoRun IsAutoRun=\"maybe\"/></Settings>", () => Assert.Throws<FormatException>(() => StartMB.GetAutoRun()));
        }
    }
}
