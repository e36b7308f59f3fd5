using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.DataCommon;
using Torrimex.Toolkit.LanguageTranslation;
using Torrimex.Toolkit.Security;
using Xunit;

namespace Torrimex.Navsuite.Tests
{
    /// <summary>
    /// Start: the settings read, the recovery screen, and the security-key check.
    /// </summary>
    public class StartupTests
    {
        [Fact]
        public void NormalStartWithMalformedStartupDelayExitsWithUnknownError()
        {
            // A copy in a fresh folder lets the config be edited, and the log be written, away
            // from the build output.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string program = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Navsuite.exe");
            File.Copy(program, Path.Combine(folder, "Navsuite.exe"));
            // The replace matches this exact text only. If the shipped config spells the setting
            // differently, nothing changes and the start is not malformed.
            File.WriteAllText(Path.Combine(folder, "Navsuite.exe.config"),
                File.ReadAllText(program + ".config").Replace("\"StartupDelayInMilliseconds\" value=\"0\"", "\"StartupDelayInMilliseconds\" value=\"soon\""));

            // The copy folder is the working directory, where Navsuite.log is read afterwards.
            ProcessStartInfo start = new ProcessStartInfo("mono", "Navsuite.exe") { WorkingDirectory = folder, UseShellExecute = false };
            using (Process process = Process.Start(start))
            {
                // The 60 s bound turns a hang into a failure instead of a blocked run.
                Assert.True(process.WaitForExit(60000));
                Assert.Equal(255, process.ExitCode);
            }

            string log = File.ReadAllText(Path.Combine(folder, "Navsuite.log"));
            Assert.Contains("Starting in normal mode", log);
            Assert.Contains("Startup failed because: ", log);
            Assert.Contains("App exit code: UnknownError", log);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void FirstRunRecordsTheMachineNameMarker()
        {
            Gui.ResetShare();

            // The true argument lets Activator call the non-public constructor; constructing alone
            // writes the marker.
            Activator.CreateInstance(typeof(NavSuiteStartup), true);

            MarkerFile marker = new MarkerFile("MachineName");
            Assert.True(marker.Exists);
            Assert.Equal(Environment.MachineName, marker.Contents());
        }

        [Fact]
        public void RecoveryDeletesCurrentFoldersThenTheWholeShare()
        {
            string share = Gui.ResetShare();
            // "Current" folders at any depth go; the file beside them stays.
            string routes = Path.Combine(share, "Routes", "Current", "1");
            string deep = Path.Combine(share, "A", "B", "Current");
            string kept = Path.Combine(share, "Routes", "Routes.txt");
            Directory.CreateDirectory(routes);
            Directory.CreateDirectory(deep);
            File.WriteAllText(kept, "kept");
            LT.Initialize(DataDirectoryHelper.TranslationsDefaultPath, LT.DefaultLanguage);

            Gui.Run(() =>
            {
                using (RecoveryForm form = new RecoveryForm())
                {
                    form.Show();
                    NavTreeButton retry = Gui.Get<NavTreeButton>(form, "btnRetryStartup");
                    NavTreeButton deleteCurrent = Gui.Get<NavTreeButton>(form, "btnDeleteCurrentData");
                    NavTreeButton deleteAll = Gui.Get<NavTreeButton>(form, "btnDeleteAllData");
                    // The title carries the countdown starting from AutoRetryStartup.
                    Assert.Equal("Retry Startup - " + AppSettingsHelper.AutoRetryStartup, retry.Title);

                    Gui.Call(form, "btnDeleteCurrentData_Click", null, EventArgs.Empty);

                    Assert.False(Directory.Exists(routes));
                    Assert.False(Directory.Exists(deep));
                    Assert.True(File.Exists(kept));
                    // After the current data is deleted, its button hides, delete-all appears and
                    // the title loses the countdown.
                    Assert.False(deleteCurrent.Visible);
                    Assert.True(deleteAll.Visible);
                    Assert.Equal("Retry Startup", retry.Title);

                    Gui.Call(form, "btnDeleteAllData_Click", null, EventArgs.Empty);

                    Assert.False(Directory.Exists(share));
                    Assert.False(deleteAll.Visible);
                    Assert.True(retry.Visible);
                }
            });
        }

        [Fact]
        public void RecoveryDownArrowMovesToTheNextVisibleButtonRoundAndRound()
        {
            Gui.ResetShare();
            Gui.Run(() =>
            {
                using (RecoveryForm form = new RecoveryForm())
                {
                    form.Show();
                    RecoveryFormMessageFilter filter = new RecoveryFormMessageFilter(form);
                    // Key-down message with Keys.Down as its key code.
                    Message down = Message.Create(IntPtr.Zero, 0x0100, new IntPtr((int)Keys.Down), IntPtr.Zero);
                    NavTreeButton retry = Gui.Get<NavTreeButton>(form, "btnRetryStartup");
                    Color highlight = retry.BackColor;

                    // Under Mono a paint message after the key carries its code in WParam; a
                    // character message with 40 is a typed '('.
                    Message paint = Message.Create(IntPtr.Zero, 0x000F, new IntPtr(40), IntPtr.Zero);
                    Assert.False(filter.PreFilterMessage(ref paint));
                    Message parenthesis = Message.Create(IntPtr.Zero, 0x0102, new IntPtr(40), IntPtr.Zero);
                    Assert.False(filter.PreFilterMessage(ref parenthesis));
                    Assert.Same(retry, Gui.Get<NavTreeButton>(form, "_currentButton"));

                    // The key-down is taken (true), and the highlight moves with the current
                    // button.
                    Assert.True(filter.PreFilterMessage(ref down));
                    Assert.Same(Gui.Get<NavTreeButton>(form, "btnDeleteCurrentData"), Gui.Get<NavTreeButton>(form, "_currentButton"));
                    Assert.Equal(highlight, Gui.Get<NavTreeButton>(form, "btnDeleteCurrentData").BackColor);
                    Assert.NotEqual(highlight, retry.BackColor);

                    // With delete-current hidden and delete-all shown, Down goes to retry, then to
                    // delete-all.
                    Gui.Call(form, "btnDeleteCurrentData_Click", null, EventArgs.Empty);
                    filter.PreFilterMessage(ref down);
                    Assert.Same(retry, Gui.Get<NavTreeButton>(form, "_currentButton"));
                    filter.PreFilterMessage(ref down);
                    Assert.Same(Gui.Get<NavTreeButton>(form, "btnDeleteAllData"), Gui.Get<NavTreeButton>(form, "_currentButton"));
                }
            });
        }

        [Fact]
        public void RecoveryCountdownClosesTheScreenAtZero()
        {
            Gui.Run(() =>
            {
                RecoveryForm form = new RecoveryForm();
                form.Show();
                // From 2, the first tick shows 1 and the second reaches 0 and disposes the form.
                Gui.Set(form, "_counter", 2);

                Gui.Call(form, "TimerTick", null, EventArgs.Empty);
                Assert.Equal("Retry Startup - 1", Gui.Get<NavTreeButton>(form, "btnRetryStartup").Title);
                Assert.True(form.Visible);

                Gui.Call(form, "TimerTick", null, EventArgs.Empty);
                Assert.True(form.IsDisposed);
            });
        }

        [Fact]
        public void RecoveryScreenClosedAnyWayStopsItsCountdownAndTakesItsFilterAway()
        {
            Gui.Run(() =>
            {
                RecoveryForm form = new RecoveryForm();
                form.Show();

                form.Close();

                Assert.Null(Gui.Get<Timer>(form, "_timer"));
                // Reads the framework's private filter list under its Mono field name.
                Assert.DoesNotContain(Gui.Get<System.Collections.ArrayList>(typeof(Application), "message_filters").ToArray(),
                    filter => filter is RecoveryFormMessageFilter && Gui.Get<RecoveryForm>(filter, "_form") == form);
            });
        }

        [Fact]
        public void DeleteRecursiveGoesOnPastAFileItCannotDeleteAndReportsIt()
        {
            string share = Gui.ResetShare();
            string folder = Path.Combine(share, "Current");
            string stuck = Path.Combine(folder, "stuck.txt");
            string other = Path.Combine(folder, "Sub", "other.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(other));
            File.WriteAllText(stuck, "stuck");
            File.WriteAllText(other, "other");
            // The immutable flag makes the delete of this one file fail even for root; it needs
            // Linux and rights to set it.
            Process.Start("chattr", "+i " + stuck).WaitForExit();
            try
            {
                Gui.Run(() =>
                {
                    using (RecoveryForm form = new RecoveryForm())
                    {
                        form.Show();
                        // Stops the countdown, which would otherwise close the form at zero
                        // mid-test.
                        Gui.Call(form, "DeleteTimer");
                        // It reports false but carries on: the sibling folder is still removed.
                        Assert.False((bool)Gui.Call(form, "DeleteRecursive", folder));

                        // What is left can be tried again: the delete buttons stay.
                        Gui.Call(form, "btnDeleteCurrentData_Click", null, EventArgs.Empty);
                        Gui.Call(form, "btnDeleteAllData_Click", null, EventArgs.Empty);
                        Assert.True(Gui.Get<NavTreeButton>(form, "btnDeleteCurrentData").Visible);
                        Assert.True(Gui.Get<NavTreeButton>(form, "btnDeleteAllData").Visible);
                    }
                });

                Assert.True(File.Exists(stuck));
                Assert.False(Directory.Exists(Path.GetDirectoryName(other)));
            }
            finally
            {
                // Cleared in finally, so a failed assertion does not leave a file that cannot be
                // deleted.
                Process.Start("chattr", "-i " + stuck).WaitForExit();
            }
        }

        [Fact]
        public void WithoutAKeyTheSecurityScreenShowsTheMachineIdAndStartupEndsWithPowerDown()
        {
            Gui.ResetShare();
            NavSuiteStartup startup = NavSuiteStartup.Instance;
            string instructions = null;
            int searches = 0;
            bool retryDisabledDuringSearch = false;
            bool secondSearch = true;
            Timer watcher = null;

            Gui.Run(() =>
            {
                // PerformStartup does not return while the form is open, so the steps run from a
                // timer tick on the same thread.
                watcher = new Timer { Interval = 50 };
                watcher.Tick += (sender, e) =>
                {
                    SecurityCheckFailureForm form = Application.OpenForms["SecurityCheckFailureForm"] as SecurityCheckFailureForm;
                    Button retry = form == null ? null : Gui.Get<Button>(form, "btnRetry");
                    // Retry enabled means a search has finished. The first finished search is read
                    // and retried; the second closes the form.
                    if (retry != null && retry.Enabled)
                    {
                        searches++;
                        if (searches == 1)
                        {
                            instructions = Gui.Get<RichTextBox>(form, "txtInstructions").Text;
                            Gui.Call(form, "btnRetry_Click", null, EventArgs.Empty);
                            // Read right after the click: Retry stays disabled while the search
                            // runs.
                            retryDisabledDuringSearch = !retry.Enabled;
                            // Enter during the search starts no second one.
                            object search = Gui.Get<object>(form, "_SecurityCheckThread");
                            Message enter = Message.Create(form.Handle, 0x0100, new IntPtr((int)Keys.Enter), IntPtr.Zero);
                            form.PreProcessMessage(ref enter);
                            // Compares the thread object by reference, before and after Enter.
                            secondSearch = Gui.Get<object>(form, "_SecurityCheckThread") != search;
                        }
                        else
                        {
                            // Stopped before closing so no later tick acts on the closed form.
                            watcher.Stop();
                            form.Close();
                        }
                    }
                };
                watcher.Start();
                startup.PerformStartup();
                watcher.Dispose();
            });

            Assert.Equal(2, searches);
            Assert.True(retryDisabledDuringSearch);
            Assert.False(secondSearch);
            Assert.Contains(SecurityAssemblyChecker.MachineHddSerialNumber, instructions);
            // Closing the form without a key ends startup with PowerDown.
            Assert.Equal(NavsuiteExitCodes.PowerDown, startup.ExitCode);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("not a key")]
        [InlineData("0123456789abcdef0123456789abcdef0123456789abcdef0123456789abcdef0123456789abcdef0123456789abcdef0123456789abcdef0123456789abcdef")]
        public void TheKeyCheckRefusesAMissingFileAndAFileThatIsNotAKey(string contents)
        {
            // A fresh name, so the null case checks a path that does not exist.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dll");
            if (contents != null)
            {
                File.WriteAllText(path, contents);
            }

            Assert.False(SecurityAssemblyChecker.CheckSecurityAssembly(path));
            // File.Delete does nothing for a file that is not there, which covers the null case.
            File.Delete(path);
        }
    }
}
