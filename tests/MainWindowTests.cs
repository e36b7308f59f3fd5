using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Torrimex.Navsuite.Tests
{
    /// <summary>
    /// Startup from behind the security-key check to the main window, each start in its own
    /// process (the harness runs PerformStartup's steps after the check), with its own settings.
    /// </summary>
    public class MainWindowTests
    {
        /// <summary>
        /// Runs a harness scenario in a copy of the program's folder, with the settings changed,
        /// and returns the "name=value" lines it printed.
        /// </summary>
        internal static Dictionary<string, string> Start(string scenario, params string[] settings)
        {
            string source = AppDomain.CurrentDomain.BaseDirectory;
            // A fresh folder per start, named by a new GUID, keeps concurrent starts from sharing
            // config, log or data. It is deleted once the outputs are read.
            string folder = Path.Combine(Path.GetTempPath(), "navsuite-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            foreach (string file in new[] { "Navsuite.exe", "Navsuite.Harness.exe", "libuser32.so", "Shares.txt" })
            {
                File.Copy(Path.Combine(source, file), Path.Combine(folder, file));
            }
            Torrimex.Navsuite.Common.FileSystemHelper.CopyDirectory(Path.Combine(source, "Data"), Path.Combine(folder, "Data"), new[] { "*.*" });
            string config = File.ReadAllText(Path.Combine(source, "Navsuite.exe.config"));
            // Settings come as name, value pairs, so an odd count reads past the end of the array
            // and throws.
            for (int i = 0; i < settings.Length; i += 2)
            {
                // Only a key already in the config with a value attribute is rewritten. A name
                // that is not found leaves the config as it was. The name goes into the regex
                // pattern unescaped.
                config = System.Text.RegularExpressions.Regex.Replace(config,
                    "key=\"" + settings[i] + "\" value=\"[^\"]*\"", "key=\"" + settings[i] + "\" value=\"" + settings[i + 1] + "\"");
            }
            File.WriteAllText(Path.Combine(folder, "Navsuite.exe.config"), config);
            // Both executables get the changed config, so the settings hold whichever of the two
            // config files is read.
            File.WriteAllText(Path.Combine(folder, "Navsuite.Harness.exe.config"), config);

            ProcessStartInfo start = new ProcessStartInfo("mono", "Navsuite.Harness.exe " + scenario)
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            // The stand-ins' folder is on the path, as the README's start commands put it.
            start.EnvironmentVariables["PATH"] = Path.GetFullPath(Path.Combine(source, "..", "..", "..", "..", "stubs")) + ":" + Environment.GetEnvironmentVariable("PATH");
            Dictionary<string, string> said = new Dictionary<string, string>();
            using (Process process = Process.Start(start))
            {
                string line;
                // Standard output is read to its end before WaitForExit, so a full pipe cannot
                // stall the harness while this side waits for it to exit.
                while ((line = process.StandardOutput.ReadLine()) != null)
                {
                    // Only the first '=' splits, so a value may contain '='. Lines without one, or
                    // starting with it, are skipped, and a repeated name keeps its last value.
                    int split = line.IndexOf('=');
                    if (split > 0)
                    {
                        said[line.Substring(0, split)] = line.Substring(split + 1);
                    }
                }
                process.WaitForExit();
            }
            // These three files are read after the harness exits and overwrite any printed value
            // of the same name. Each file must exist, or the read throws.
            said["log"] = File.ReadAllText(Path.Combine(folder, "Navsuite.log"));
            said["nodeConfig"] = File.ReadAllText(Path.Combine(folder, "NSData", "NodeConfig", "NodeConfig.txt"));
            said["shares"] = File.ReadAllText(Path.Combine(folder, "Shares.txt"));
            Directory.Delete(folder, true);
            return said;
        }

        /// <summary>
        /// These are the checks shared by every start that should end on the main window with the
        /// factory page and the chart pane active.
        /// </summary>
        private static void AssertMainWindowWithFactoryPage(Dictionary<string, string> said)
        {
            Assert.Equal("True", said["startupComplete"]);
            Assert.Equal("True", said["mainWindowVisible"]);
            Assert.Equal("False", said["splashVisible"]);
            Assert.Equal("Factory", said["page"]);
            Assert.Equal("ChartPaneForm@0", said["activePane"]);
            Assert.Contains("Navsuite Startup Completed", said["log"]);
        }

        [Fact]
        public void StandardStartReachesTheMainWindowAsMaster()
        {
            Dictionary<string, string> said = Start("standard");

            AssertMainWindowWithFactoryPage(said);
            Assert.Equal("True", said["isMaster"]);
            Assert.Equal(Environment.MachineName, said["masterNode"]);
            Assert.Equal("True", said["readyToActAsMaster"]);
            Assert.Contains("Finished master startup", said["log"]);
            Assert.Contains("MasterNode=" + Environment.MachineName, said["nodeConfig"]);
            Assert.Contains("NSImage=", said["shares"]);
            Assert.Contains("NSUpgrade=", said["shares"]);
        }

        [Fact]
        public void TermsOfUseAreAcceptedThenTheMainWindowShows()
        {
            Dictionary<string, string> said = Start("terms", "ShowTermsAndConditions", "true");

            Assert.Equal("Conditions of Use", said["terms"]);
            Assert.Equal("Accept Conditions of Use", said["acceptText"]);
            Assert.Contains("Terms and conditions accepted", said["log"]);
            AssertMainWindowWithFactoryPage(said);
        }

        [Fact]
        public void PlaWithoutKeypadShowsKeypadRequiredAndGoesOnAtAKey()
        {
            Dictionary<string, string> said = Start("pla_no_keypad", "Product", "PLA", "IsMouseConnected", "false");

            Assert.StartsWith("Keypad Required.", said["keypadRequired"]);
            AssertMainWindowWithFactoryPage(said);
        }

        [Fact]
        public void PlaClaimsAKeypadThatAppearsUnclaimed()
        {
            Dictionary<string, string> said = Start("pla_keypad", "Product", "PLA", "IsMouseConnected", "false");

            Assert.Equal("True", said["keypadClaimed"]);
            Assert.Equal("1001", said["keypadMasterId"]);
            Assert.Equal("0", said["keypadGroupId"]);
            AssertMainWindowWithFactoryPage(said);
        }

        [Fact]
        public void PlaSelectsTheDataSourceOnTheBusThenShowsTheMainWindow()
        {
            Dictionary<string, string> said = Start("pla_sources", "Product", "PLA", "ShowDataSourceSelectionNeeded", "true", "SimNetDataSources", "2001");

            Assert.Equal("Do Data Source Selection Now", said["selectButton"]);
            Assert.Equal("True,Auto Data Source Selection", said["progressForm"]);
            Assert.Equal("False", said["progressFormAfterCompleted"]);
            Assert.Equal("False", said["noDataSources"]);
            AssertMainWindowWithFactoryPage(said);
        }

        [Fact]
        public void PlaWithoutDataSourcesShowsTheScreenReadableAndSelectsAgainAtTheBusPace()
        {
            Dictionary<string, string> said = Start("pla_sources", "Product", "PLA", "ShowDataSourceSelectionNeeded", "true");

            Assert.Equal("Data Sources Needed.", said["sourcesNeeded"]);
            // The "needed" screen must fit in 1 to 6 lines to stay readable.
            Assert.InRange(int.Parse(said["sourcesNeededLines"]), 1, 6);
            // With no source on the bus, the selection ran twice, the second time at the bus pace.
            Assert.Equal("2", said["selections"]);
            Assert.Equal("True", said["noDataSources"]);
            AssertMainWindowWithFactoryPage(said);
        }

        [Fact]
        public void AfterADatabaseUpdateTheMasterEndsItOnce()
        {
            Dictionary<string, string> said = Start("alt_2");

            Assert.Equal("1", said["endChartDatabaseUpdates"]);
            Assert.Equal("False", said["databaseUpdated"]);
            AssertMainWindowWithFactoryPage(said);
        }
    }
}
