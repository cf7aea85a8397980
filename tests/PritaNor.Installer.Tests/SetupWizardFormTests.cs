/*
 * Exercises the setup wizard end to end by showing the real form, clicking its buttons, and then
 * reading back its controls and the files and current-user registry keys it leaves behind. Open
 * shows a form. Find searches the control tree. Click presses a button while a timer catches and
 * closes any message box. Next, OnPage and Install walk the pages using these. Tests reach a page
 * by counting Next clicks from Welcome, so they depend on the page order: license, destination,
 * components, additional tasks, ready.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PritaNor.Installer.Tests
{
    /// <summary>
    /// Drives the real wizard as a user does: controls are found by the start of their text,
    /// buttons are clicked with PerformClick, and a message box is read and closed from a timer.
    /// </summary>
    public class SetupWizardFormTests
    {
        /// <summary>
        /// The single DoEvents processes the messages queued by Show before a test starts searching
        /// the form's controls.
        /// </summary>
        private static SetupWizardForm Open()
        {
            SetupWizardForm form = new SetupWizardForm();
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Search is depth-first: each child is tested, then searched into, before its next
        /// sibling, so the first match in that order wins. Visible is never checked. Every string
        /// starts with "", so Find&lt;TextBox&gt;(form, "") returns the first text box reached.
        /// </summary>
        private static T Find<T>(Control root, string text) where T : Control
        {
            foreach (Control c in root.Controls)
            {
                if (c is T && c.Text.StartsWith(text)) return (T)c;
                T found = Find<T>(c, text);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// Clicks the button, pumps until waitFor holds, and returns the text of the message box
        /// that the click showed, or null when none was shown.
        /// </summary>
        private static string Click(Form form, string button, Func<bool> waitFor = null)
        {
            // Written by the tick handler. It stays null if no other form opens while the timer
            // runs, and a second box would overwrite the first text.
            string message = null;
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
            {
                timer.Interval = 50;
                // Ticks run on the UI thread and keep arriving while a modal box shown by the
                // click runs its own message loop, so closing the box here lets PerformClick
                // return.
                timer.Tick += (s, e) =>
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form);
                    if (box != null)
                    {
                        // GetField returns null when the box's type has no non-public msgbox_text
                        // field, and GetValue would then throw.
                        message = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                        box.Close();
                    }
                };
                timer.Start();
                Find<Button>(form, button).PerformClick();
                // With no waitFor the loop is skipped and the method returns right after the
                // click. Otherwise pumping stops when waitFor holds or after 30 seconds, and a
                // timeout raises no failure by itself.
                DateTime end = DateTime.Now.AddSeconds(30);
                while (waitFor != null && !waitFor() && DateTime.Now < end)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
            }
            return message;
        }

        private static void Next(Form form, int times = 1)
        {
            // Each step asserts that no message box appeared, so a validation message on the way
            // fails the test.
            for (int i = 0; i < times; i++) Assert.Null(Click(form, "Next >"));
        }

        private static bool OnPage(Form form, string header)
        {
            // A page counts as shown when any label whose text starts with header exists anywhere
            // in the form.
            return Find<Label>(form, header) != null;
        }

        private static string NewTempPath()
        {
            // The GUID keeps each run's directory distinct; the directory is not created here.
            return Path.Combine(Path.GetTempPath(), "PritaNor-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// Clicks through to Install with only the given components ticked and the default tasks,
        /// then pumps until Finish shows or the form closes. Returns the message the run showed.
        /// </summary>
        private static string Install(Form form, string path, params string[] components)
        {
            // These two clicks pass Welcome and License without touching the radio buttons, so the
            // license page must let its default state through without a message.
            Next(form, 2);
            // The first text box reached on the destination page is taken as the path field.
            Find<TextBox>(form, "").Text = path;
            Next(form);
            // Clearing Select All first leaves exactly the listed components ticked; the next two
            // clicks pass Additional Tasks with its defaults and reach Ready.
            Find<CheckBox>(form, "Select All Components").Checked = false;
            foreach (string component in components) Find<CheckBox>(form, component).Checked = true;
            Next(form, 2);
            // Waiting for either a disposed form or a Finish button covers a failed run, which
            // closes the wizard, as well as a successful one.
            return Click(form, "Install", () => form.IsDisposed || Find<Button>(form, "Finish") != null);
        }

        [Fact]
        public void StartsOnWelcomePageWithBackDisabledAndSidebarLogo()
        {
            using (SetupWizardForm form = Open())
            {
                Assert.True(OnPage(form, "Welcome to the PritaNor Setup Wizard"));
                Assert.False(Find<Button>(form, "< Back").Enabled);
                // The logo is the one picture box that shares a parent with the label starting
                // PRITANOR; Single fails if there are none or several.
                PictureBox logo = Find<Label>(form, "PRITANOR").Parent.Controls.OfType<PictureBox>().Single();
                Assert.True(logo.Visible);
                Assert.NotNull(logo.Image);
            }
        }

        [Fact]
        public void LicenseMustBeAcceptedToGoOn()
        {
            using (SetupWizardForm form = Open())
            {
                Next(form);
                Find<RadioButton>(form, "I do not accept the agreement").Checked = true;
                // Rejecting the license shows a message and keeps the wizard on the same page.
                Assert.StartsWith("Please accept the sovereign license agreement", Click(form, "Next >"));
                Assert.True(OnPage(form, "License Agreement"));

                Find<RadioButton>(form, "I accept the agreement").Checked = true;
                Next(form);
                Assert.True(OnPage(form, "Select Destination Location"));
            }
        }

        [Fact]
        public void DestinationMustNotBeBlankAndTypedPathReachesReadyPage()
        {
            using (SetupWizardForm form = Open())
            {
                Next(form, 2);
                // Whitespace-only text counts as blank.
                Find<TextBox>(form, "").Text = "   ";
                Assert.StartsWith("Please specify a valid destination", Click(form, "Next >"));
                Assert.True(OnPage(form, "Select Destination Location"));

                Find<TextBox>(form, "").Text = "/tmp/PritaNor Typed";
                Next(form, 3);
                Assert.True(OnPage(form, "Ready to Install"));
                Assert.Equal("  /tmp/PritaNor Typed", Find<TextBox>(form, "Destination location:").Lines[1]);
            }
        }

        [Fact]
        public void ComponentsNeedOneTickedAndFootprintSumsWithFloor()
        {
            using (SetupWizardForm form = Open())
            {
                Next(form, 3);
                Find<CheckBox>(form, "Select All Components").Checked = false;
                Assert.StartsWith("Please select at least one component", Click(form, "Next >"));
                Assert.True(OnPage(form, "Select Components to Install"));

                Find<CheckBox>(form, "Girionix AI").Checked = true;
                // The label is read straight after ticking, so the footprint must update as boxes
                // change, not only on Next.
                Assert.Contains("~25 MB", Find<Label>(form, "Custom Deployment").Text);

                Find<CheckBox>(form, "Girionix AI").Checked = false;
                Find<CheckBox>(form, "Dalverix Drift").Checked = true;
                Find<CheckBox>(form, "Dalverix Axis").Checked = true;
                Assert.Contains("~52 MB", Find<Label>(form, "Custom Deployment").Text);
            }
        }

        [Fact]
        public void UntickingOneComponentKeepsTheOthersAndSelectAllTicksAll()
        {
            using (SetupWizardForm form = Open())
            {
                Next(form, 3);
                // Unticking one component clears Select All but must not clear the other component
                // boxes.
                Find<CheckBox>(form, "Dalverix Axis").Checked = false;
                string[] others = { "Dalverix Drift", "Dalverix Kinetic", "Dalverix Aegis", "Girionix AI" };
                Assert.All(others, c => Assert.True(Find<CheckBox>(form, c).Checked, c));
                Assert.False(Find<CheckBox>(form, "Select All Components").Checked);
                Assert.Contains("~83 MB", Find<Label>(form, "Custom Deployment").Text);

                Find<CheckBox>(form, "Dalverix Kinetic").Checked = false;
                // Kinetic is unticked first so that Select All is shown to turn on a box that was
                // off.
                Find<CheckBox>(form, "Select All Components").Checked = true;
                Assert.All(others.Concat(new[] { "Dalverix Axis" }), c => Assert.True(Find<CheckBox>(form, c).Checked, c));
            }
        }

        [Fact]
        public void ReadyListsExactlyTheChoicesAndBackKeepsThem()
        {
            using (SetupWizardForm form = Open())
            {
                Next(form, 3);
                Find<CheckBox>(form, "Select All Components").Checked = false;
                Find<CheckBox>(form, "Dalverix Kinetic").Checked = true;
                Find<CheckBox>(form, "Dalverix Aegis").Checked = true;
                Next(form);
                Find<CheckBox>(form, "Create Desktop shortcuts").Checked = false;
                Next(form);

                // Only bullet lines, which start with two spaces and a bullet, are compared. Their
                // order is the chosen components, then the ticked tasks, with the unticked desktop
                // task left out.
                string[] bullets = Find<TextBox>(form, "Destination location:").Lines.Where(l => l.StartsWith("  •")).ToArray();
                Assert.Equal(new[]
                {
                    "  • Dalverix Kinetic (Cinematic Widescreen Show & Global Decks)",
                    "  • Dalverix Aegis (PDF Studio & Digital Seal)",
                    "  • Create Start Menu shortcuts",
                    "  • Associate .g sovereign and universal office formats",
                }, bullets);

                // Going back must keep the task ticks made earlier rather than restoring the
                // defaults.
                Assert.Null(Click(form, "< Back"));
                Assert.True(OnPage(form, "Select Additional Tasks"));
                Assert.False(Find<CheckBox>(form, "Create Desktop shortcuts").Checked);
                Assert.True(Find<CheckBox>(form, "Create Start Menu").Checked);
                Assert.True(Find<CheckBox>(form, "Register universal office file associations").Checked);
            }
        }

        [Fact]
        public void CancelBeforeInstallClosesTheForm()
        {
            using (SetupWizardForm form = Open())
            {
                Next(form, 2);
                // Cancel on the destination page closes the form without a confirmation box. The
                // using block then disposes it again, which Dispose allows.
                Assert.Null(Click(form, "Cancel"));
                Assert.True(form.IsDisposed);
            }
        }

        [Fact]
        public void InstallDeploysChosenComponentsRecordAndRegistry()
        {
            string path = NewTempPath();
            // Removing any .gaxis key left by an earlier run keeps the final null check
            // meaningful. Passing false stops DeleteSubKeyTree from throwing when the key is
            // absent.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Classes\.gaxis", false);
            using (SetupWizardForm form = Open())
            {
                Assert.Null(Install(form, path, "Dalverix Drift", "Dalverix Aegis"));
                Assert.True(OnPage(form, "Completing the PritaNor Setup Wizard"));
            }

            // These checks run after the using block, so they see what the install left once the
            // wizard was gone.
            Assert.True(File.Exists(Path.Combine(path, "PritaNor.exe")));
            Assert.True(File.Exists(Path.Combine(path, "DalverixDrift.exe")));
            Assert.True(File.Exists(Path.Combine(path, "Uninstall.exe")));
            Assert.False(File.Exists(Path.Combine(path, "DalverixAxis.exe")));
            Assert.False(File.Exists(Path.Combine(path, "DalverixKinetic.exe")));
            Assert.True(File.Exists(Path.Combine(path, "app_data", "index.html")));
            Assert.True(File.Exists(Path.Combine(path, "app_data", "js", "suite.js")));
            // Icons for components that were not chosen, such as axis and kinetic, are still
            // expected, so artwork is copied whatever the selection.
            foreach (string art in new[] { "app.ico", "drift.ico", "axis.ico", "kinetic.ico", "dalverix-logo-symbol.png" })
            {
                Assert.True(File.Exists(Path.Combine(path, "assets", art)), art);
            }

            string record = File.ReadAllText(Path.Combine(path, "installed-components.json"));
            // Matching is on exact text, so the record must write each key with a single space
            // after the colon.
            foreach (string entry in new[] { "\"drift\": true", "\"axis\": false", "\"kinetic\": false", "\"aegis\": true", "\"girionix\": false" })
            {
                Assert.Contains(entry, record);
            }

            using (RegistryKey uninstall = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\PritaNor"))
            {
                Assert.Equal(path, uninstall.GetValue("InstallLocation"));
            }
            using (RegistryKey gdrift = Registry.CurrentUser.OpenSubKey(@"Software\Classes\.gdrift"))
            {
                Assert.Equal("PritaNor.Drift", gdrift.GetValue(""));
            }
            using (RegistryKey open = Registry.CurrentUser.OpenSubKey(@"Software\Classes\PritaNor.Drift\shell\open\command"))
            {
                // The open command quotes both the component executable path and the %1 argument.
                Assert.Equal("\"" + Path.Combine(path, "DalverixDrift.exe") + "\" \"%1\"", open.GetValue(""));
            }
            Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\Classes\.gaxis"));
        }

        [Fact]
        public void InstallIntoPathThatCannotBeMadeShowsErrorAndCloses()
        {
            // GetTempFileName creates a real file, so no directory can be created beneath it and
            // the install must fail.
            string file = Path.GetTempFileName();
            using (SetupWizardForm form = Open())
            {
                Assert.StartsWith("An error occurred during installation", Install(form, Path.Combine(file, "PritaNor"), "Dalverix Drift"));
                Assert.True(form.IsDisposed);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void FinishLaunchesInstalledPritaNorOnlyWhenTicked(bool launch)
        {
            string path = NewTempPath();
            string log = Path.Combine(path, "launch.log");
            using (SetupWizardForm form = Open())
            {
                Install(form, path, "Dalverix Drift");
                Find<CheckBox>(form, "Launch PritaNor now").Checked = launch;
                Assert.Null(Click(form, "Finish"));
                Assert.True(form.IsDisposed);
            }

            // The shorter wait when no launch is expected still gives a stray launch time to write
            // its log before its absence is asserted.
            DateTime end = DateTime.Now.AddSeconds(launch ? 30 : 3);
            while (!File.Exists(log) && DateTime.Now < end) Thread.Sleep(100);
            Assert.Equal(launch, File.Exists(log));
            // The launched program is expected to write launch.log into the install directory,
            // with text starting PritaNor.exe.
            if (launch) Assert.StartsWith("PritaNor.exe", File.ReadAllText(log));
        }

        [Fact]
        public void CopyDirectorySafeSkipsExcludedNamesAtEveryDepth()
        {
            string source = NewTempPath();
            string dest = NewTempPath();
            // dist and .git are created as files, so exclusion is shown to apply to file names as
            // well as folder names, both at the top level and one level down.
            foreach (string file in new[] { "a.txt", "dist", @"bin/x.txt", @"sub/b.txt", @"sub/.git", @"sub/obj/y.txt" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(source, file)));
                File.WriteAllText(Path.Combine(source, file), file);
            }

            // The form is never shown here. CopyDirectorySafe is private and is called by
            // reflection with the source, the destination and the excluded names.
            using (SetupWizardForm form = new SetupWizardForm())
            {
                typeof(SetupWizardForm).GetMethod("CopyDirectorySafe", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(form, new object[] { source, dest, new[] { ".git", "dist", "bin", "obj" } });
            }

            // Substring drops the destination path and its separator to give relative paths, which
            // are sorted so listing order does not matter. The expected values use '/' as the
            // separator.
            string[] copied = Directory.GetFiles(dest, "*", SearchOption.AllDirectories).Select(f => f.Substring(dest.Length + 1)).OrderBy(f => f).ToArray();
            Assert.Equal(new[] { "a.txt", "sub/b.txt" }, copied);
            // Excluded folders must not be created at the destination, even empty.
            Assert.False(Directory.Exists(Path.Combine(dest, "bin")));
            Assert.False(Directory.Exists(Path.Combine(dest, "sub", "obj")));
        }
    }
}
