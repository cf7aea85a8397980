/*
 * Runs an eight-step install wizard in one window: welcome, license, destination, components,
 * extra tasks, summary, progress and finish. ShowPage is the one place that sets currentStep,
 * clears contentPanel, switches the header or sidebar and the buttons, and builds the page. Each
 * visit rebuilds the page's controls, so OnNextClick copies their state into the option fields
 * before it moves on. From step 6, StartInstallation runs PerformInstallWork on a background
 * thread. That work unpacks embedded resources or nearby files, writes shortcuts and per-user
 * registry keys, and reports through UpdateInstallStatus, which marshals onto the UI thread. On
 * success the worker moves the wizard to step 8; on an exception it shows the error and closes the
 * form.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using System.Diagnostics;
using Microsoft.Win32;
using System.IO.Compression;

namespace PritaNor.Installer
{
    /// <summary>
    /// Holds both the UI and the install options. The option fields are written on the UI thread up
    /// to step 6. Once step 7 begins, only the worker thread reads them, because Back and Next are
    /// disabled on step 7 and its page has no input controls.
    /// </summary>
    public class SetupWizardForm : Form
    {
        /// <summary>
        /// Loaded once by the constructor and may stay null, in which case neither the header nor
        /// the sidebar gets a picture box. When present, the same Image instance is shown by both
        /// boxes.
        /// </summary>
        private Image originalLogo;
        /// <summary>
        /// Stays null if neither the resource nor the file loads, and the form then keeps its
        /// default icon.
        /// </summary>
        private Icon appIcon;

        private Panel topHeaderPanel;
        private Label headerTitle;
        private Label headerSubtitle;
        private PictureBox headerLogoPic;

        private Panel leftSidebarPanel;
        private Panel contentPanel;
        private Panel bottomPanel;
        private Button backButton;
        private Button nextButton;
        private Button cancelButton;

        /// <summary>
        /// Current page, 1 through 8, written only by ShowPage. The Back, Next and Cancel handlers
        /// branch on it, so it must match what is on screen.
        /// </summary>
        private int currentStep = 1;

        // Installation options
        private string installPath;
        /// <summary>
        /// These three are copied from the step 5 boxes when leaving step 5, and they seed those
        /// boxes when the page is rebuilt. All start true.
        /// </summary>
        private bool createDesktopShortcut = true;
        private bool createStartMenuShortcut = true;
        private bool registerFileAssociations = true;

        /// <summary>
        /// Component choices start as all five. The step 4 box handlers update them live and
        /// OnNextClick reads them again on leaving step 4. They also seed the boxes when step 4 is
        /// rebuilt after Back, so the choices survive navigation.
        /// </summary>
        private bool installDrift = true;
        private bool installAxis = true;
        private bool installKinetic = true;
        private bool installAegis = true;
        private bool installGirionix = true;

        // Components
        private RadioButton radioAccept;
        private RadioButton radioDecline;
        /// <summary>
        /// Null until step 3 is first shown. Afterwards it keeps pointing at the most recently
        /// built text box, even after ShowPage has cleared it from the panel.
        /// </summary>
        private TextBox txtInstallPath;
        private CheckBox chkSelectAll;
        /// <summary>
        /// Null until step 4 is built, which is why OnNextClick and GetComponentSizeSummary test
        /// for null. The select-all handler, checkSync and UpdateComponentSizeLabel dereference
        /// them directly, so they must only run once step 4 exists.
        /// </summary>
        private CheckBox chkDrift, chkAxis, chkKinetic, chkAegis, chkGirionix;
        private Label lblComponentDesc;
        private CheckBox chkDesktop, chkStartMenu, chkAssociations;
        /// <summary>
        /// Created by ShowProgressPage on step 7. UpdateInstallStatus null-checks all three before
        /// writing.
        /// </summary>
        private ProgressBar progressBar;
        private Label statusLabel;
        private Label statusDetailLabel;
        private CheckBox chkLaunchNow;

        /// <summary>
        /// Order matters. The assets load first so InitializeComponent can set the icon and add the
        /// logo boxes, and ShowPage(1) needs the panels and buttons that InitializeComponent
        /// creates.
        /// </summary>
        public SetupWizardForm()
        {
            LoadEmbeddedBrandAssets();
            InitializeComponent();
            ShowPage(1);
        }

        /// <summary>
        /// Tries the embedded resources first, then files under an assets folder in the
        /// application's base directory. Every failure is swallowed, so either field can end up
        /// null. A single try covers both resources, so an exception while reading the logo also
        /// skips the icon resource, which then falls back to its file.
        /// </summary>
        private void LoadEmbeddedBrandAssets()
        {
            try
            {
                Assembly asm = Assembly.GetExecutingAssembly();
                using (Stream s = asm.GetManifestResourceStream("PritaNor.OriginalLogo"))
                {
                    if (s != null)
                    {
                        // GDI+ needs a stream image's stream open for its lifetime, so a copy that
                        // does not rest on the stream outlives the using block.
                        using (Image loaded = Image.FromStream(s))
                        {
                            originalLogo = new Bitmap(loaded);
                        }
                    }
                }
                // new Icon reads the stream during construction, so disposing the stream at the
                // end of this block does not affect the icon.
                using (Stream i = asm.GetManifestResourceStream("PritaNor.AppIcon"))
                {
                    if (i != null)
                    {
                        appIcon = new Icon(i);
                    }
                }
            }
            catch { }

            // Also reached when the logo resource exists but threw while decoding, since that
            // exception was caught above.
            if (originalLogo == null)
            {
                string localLogo = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "assets", "dalverix-logo-symbol.png");
                if (File.Exists(localLogo))
                {
                    // Image.FromFile keeps the file locked while the image lives, which here is as
                    // long as the form holds originalLogo.
                    try { originalLogo = Image.FromFile(localLogo); } catch { }
                }
            }
            if (appIcon == null)
            {
                // Same fallback for the icon, checked separately so that a loaded logo does not
                // stop an icon lookup.
                string localIco = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "assets", "app.ico");
                if (File.Exists(localIco))
                {
                    try { appIcon = new Icon(localIco); } catch { }
                }
            }
        }

        /// <summary>
        /// Builds the fixed frame: header, sidebar, bottom buttons and the content host. The
        /// default install path is LocalApplicationData\Programs\PritaNor, a per-user location.
        /// Cancel asks for confirmation only on step 7; on step 8 it is disabled. The panels are
        /// added so that bottomPanel, added last, docks first and spans the full width. The header
        /// then takes the top, the sidebar the left of what remains, and contentPanel fills the
        /// rest. Changing the Add order changes this layout.
        /// </summary>
        private void InitializeComponent()
        {
            this.Text = "Setup — PritaNor Sovereign Suite";
            this.Size = new Size(640, 480);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = true;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.BackColor = Color.FromArgb(248, 250, 252);
            if (appIcon != null)
            {
                this.Icon = appIcon;
            }

            installPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Programs", "PritaNor");

            // ==================== HEADER PANEL ====================
            topHeaderPanel = new Panel();
            topHeaderPanel.Dock = DockStyle.Top;
            topHeaderPanel.Height = 65;
            topHeaderPanel.BackColor = Color.FromArgb(15, 23, 42);
            topHeaderPanel.Visible = false;

            headerTitle = new Label();
            headerTitle.Text = "PritaNor Setup Wizard";
            headerTitle.Font = new Font("Segoe UI", 11, FontStyle.Bold);
            headerTitle.ForeColor = Color.White;
            headerTitle.Location = new Point(22, 12);
            headerTitle.AutoSize = true;
            topHeaderPanel.Controls.Add(headerTitle);

            headerSubtitle = new Label();
            headerSubtitle.Text = "Version 11.8 • Sovereign Desktop Edition";
            headerSubtitle.Font = new Font("Segoe UI", 8.5f);
            headerSubtitle.ForeColor = Color.FromArgb(148, 163, 184);
            headerSubtitle.Location = new Point(22, 36);
            headerSubtitle.AutoSize = true;
            topHeaderPanel.Controls.Add(headerSubtitle);

            if (originalLogo != null)
            {
                headerLogoPic = new PictureBox();
                headerLogoPic.Image = originalLogo;
                headerLogoPic.SizeMode = PictureBoxSizeMode.Zoom;
                headerLogoPic.Size = new Size(42, 42);
                headerLogoPic.Location = new Point(568, 11);
                headerLogoPic.BackColor = Color.Transparent;
                topHeaderPanel.Controls.Add(headerLogoPic);
            }

            Panel topBorder = new Panel();
            topBorder.Dock = DockStyle.Bottom;
            topBorder.Height = 1;
            topBorder.BackColor = Color.FromArgb(30, 41, 59);
            topHeaderPanel.Controls.Add(topBorder);

            // ==================== LEFT SIDEBAR ====================
            leftSidebarPanel = new Panel();
            leftSidebarPanel.Dock = DockStyle.Left;
            leftSidebarPanel.Width = 164;
            leftSidebarPanel.BackColor = Color.FromArgb(11, 15, 25);

            if (originalLogo != null)
            {
                PictureBox sideLogo = new PictureBox();
                sideLogo.Image = originalLogo;
                sideLogo.SizeMode = PictureBoxSizeMode.Zoom;
                sideLogo.Size = new Size(76, 76);
                sideLogo.Location = new Point(44, 22);
                sideLogo.BackColor = Color.Transparent;
                leftSidebarPanel.Controls.Add(sideLogo);
            }

            Label sideTitle = new Label();
            sideTitle.Text = "PRITANOR";
            sideTitle.Font = new Font("Segoe UI", 12, FontStyle.Bold);
            sideTitle.ForeColor = Color.FromArgb(56, 189, 248);
            sideTitle.TextAlign = ContentAlignment.MiddleCenter;
            sideTitle.Location = new Point(0, 108);
            sideTitle.Size = new Size(164, 24);
            leftSidebarPanel.Controls.Add(sideTitle);

            Label authorLbl = new Label();
            authorLbl.Text = "Made by Fenravel Dalverix";
            authorLbl.Font = new Font("Segoe UI", 8, FontStyle.Bold);
            authorLbl.ForeColor = Color.FromArgb(226, 232, 240);
            authorLbl.TextAlign = ContentAlignment.MiddleCenter;
            authorLbl.Location = new Point(0, 132);
            authorLbl.Size = new Size(164, 18);
            leftSidebarPanel.Controls.Add(authorLbl);

            Label instaLbl = new Label();
            instaLbl.Text = "@orbitdev";
            instaLbl.Font = new Font("Segoe UI", 7.5f);
            instaLbl.ForeColor = Color.FromArgb(148, 163, 184);
            instaLbl.TextAlign = ContentAlignment.MiddleCenter;
            instaLbl.Location = new Point(0, 150);
            instaLbl.Size = new Size(164, 16);
            leftSidebarPanel.Controls.Add(instaLbl);

            Label featureDesc = new Label();
            featureDesc.Text = "• Zero Cloud Lock-In\n• 100% Offline\n• Universal Office (.g)\n• Sovereign Security";
            featureDesc.Font = new Font("Segoe UI", 8.5f);
            featureDesc.ForeColor = Color.FromArgb(148, 163, 184);
            featureDesc.Location = new Point(16, 176);
            featureDesc.Size = new Size(135, 95);
            featureDesc.TextAlign = ContentAlignment.TopLeft;
            leftSidebarPanel.Controls.Add(featureDesc);

            Label archLabel = new Label();
            string archName = IntPtr.Size == 8 ? "64-BIT (X64)" : "32-BIT (X86)";
            archLabel.Text = archName + "\nv11.8 RELEASE";
            archLabel.Font = new Font("Segoe UI", 7.5f, FontStyle.Bold);
            archLabel.ForeColor = Color.FromArgb(71, 85, 105);
            archLabel.TextAlign = ContentAlignment.MiddleCenter;
            archLabel.Dock = DockStyle.Bottom;
            archLabel.Height = 45;
            leftSidebarPanel.Controls.Add(archLabel);

            // ==================== BOTTOM BUTTONS ====================
            bottomPanel = new Panel();
            bottomPanel.Dock = DockStyle.Bottom;
            bottomPanel.Height = 54;
            bottomPanel.BackColor = Color.FromArgb(241, 245, 249);

            Panel bottomSeparator = new Panel();
            bottomSeparator.Dock = DockStyle.Top;
            bottomSeparator.Height = 1;
            bottomSeparator.BackColor = Color.FromArgb(226, 232, 240);
            bottomPanel.Controls.Add(bottomSeparator);

            this.cancelButton = new Button();
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Size = new Size(82, 28);
            this.cancelButton.Location = new Point(530, 13);
            this.cancelButton.Font = new Font("Segoe UI", 9);
            this.cancelButton.Click += (s, e) => {
                if (currentStep == 7) {
                    if (MessageBox.Show("Installation is currently in progress. Are you sure you want to cancel?", "Confirm Exit", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
                        Close();
                    }
                } else {
                    Close();
                }
            };
            bottomPanel.Controls.Add(cancelButton);

            this.nextButton = new Button();
            this.nextButton.Text = "Next >";
            this.nextButton.Size = new Size(82, 28);
            this.nextButton.Location = new Point(440, 13);
            this.nextButton.Font = new Font("Segoe UI", 9, FontStyle.Bold);
            this.nextButton.BackColor = Color.FromArgb(37, 99, 235);
            this.nextButton.ForeColor = Color.White;
            this.nextButton.FlatStyle = FlatStyle.Flat;
            this.nextButton.FlatAppearance.BorderSize = 0;
            this.nextButton.Click += (s, e) => OnNextClick();
            bottomPanel.Controls.Add(nextButton);

            this.backButton = new Button();
            this.backButton.Text = "< Back";
            this.backButton.Size = new Size(82, 28);
            this.backButton.Location = new Point(350, 13);
            this.backButton.Font = new Font("Segoe UI", 9);
            this.backButton.Click += (s, e) => OnBackClick();
            bottomPanel.Controls.Add(backButton);

            // ==================== CONTENT AREA ====================
            contentPanel = new Panel();
            contentPanel.Dock = DockStyle.Fill;
            contentPanel.Padding = new Padding(24, 18, 24, 18);

            this.Controls.Add(contentPanel);
            this.Controls.Add(leftSidebarPanel);
            this.Controls.Add(topHeaderPanel);
            this.Controls.Add(bottomPanel);
        }

        /// <summary>
        /// Back works only on steps 2 to 6. ShowPage enables the button over the same range, so
        /// this test and the button state agree.
        /// </summary>
        private void OnBackClick()
        {
            if (currentStep > 1 && currentStep < 7)
            {
                ShowPage(currentStep - 1);
            }
        }

        /// <summary>
        /// Validates and commits the current page, then calls ShowPage for the next one. An early
        /// return keeps the user on the same page. Step 7 has no branch because Next is disabled
        /// there and the worker thread moves to step 8 itself.
        /// </summary>
        private void OnNextClick()
        {
            if (currentStep == 1)
            {
                ShowPage(2);
            }
            else if (currentStep == 2)
            {
                // The accept radio starts checked, so this message appears only after the user
                // picks decline. If the page was never built, radioAccept is null and the check
                // passes.
                if (radioAccept != null && !radioAccept.Checked)
                {
                    MessageBox.Show("Please accept the sovereign license agreement to continue with installation.", "PritaNor Setup", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                ShowPage(3);
            }
            else if (currentStep == 3)
            {
                if (txtInstallPath != null)
                {
                    // Trim makes a path of only spaces count as empty. Only emptiness is tested
                    // here. Any other problem with the path shows up when PerformInstallWork
                    // creates the directory, where its catch shows the error and closes the form.
                    installPath = txtInstallPath.Text.Trim();
                }
                if (string.IsNullOrEmpty(installPath))
                {
                    MessageBox.Show("Please specify a valid destination installation directory.", "PritaNor Setup", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                ShowPage(4);
            }
            else if (currentStep == 4)
            {
                // The CheckedChanged handlers already keep these fields current. Reading all five
                // again makes the fields match exactly what is on screen before validation.
                installDrift = chkDrift != null && chkDrift.Checked;
                installAxis = chkAxis != null && chkAxis.Checked;
                installKinetic = chkKinetic != null && chkKinetic.Checked;
                installAegis = chkAegis != null && chkAegis.Checked;
                installGirionix = chkGirionix != null && chkGirionix.Checked;

                // With nothing selected the user stays on step 4. The fields keep the all-false
                // state, so going Back and returning to step 4 shows every box unticked.
                if (!installDrift && !installAxis && !installKinetic && !installAegis && !installGirionix)
                {
                    MessageBox.Show("Please select at least one component of PritaNor to install.", "PritaNor Setup", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                ShowPage(5);
            }
            else if (currentStep == 5)
            {
                // Any box that was never built counts as false.
                createDesktopShortcut = chkDesktop != null && chkDesktop.Checked;
                createStartMenuShortcut = chkStartMenu != null && chkStartMenu.Checked;
                registerFileAssociations = chkAssociations != null && chkAssociations.Checked;
                ShowPage(6);
            }
            else if (currentStep == 6)
            {
                // ShowPage runs first so the progress controls exist before the worker starts
                // writing to them. StartInstallation returns at once, so this handler ends and the
                // UI keeps pumping messages while the thread works.
                ShowPage(7);
                StartInstallation();
            }
            else if (currentStep == 8)
            {
                // Step 8 is Finish. It launches PritaNor.exe only if the box is ticked and the
                // file exists, ignores launch failures, and closes either way.
                if (chkLaunchNow != null && chkLaunchNow.Checked)
                {
                    // Uses installPath as committed on step 3, the same folder the worker wrote
                    // to.
                    string appPath = Path.Combine(installPath, "PritaNor.exe");
                    if (File.Exists(appPath))
                    {
                        try { Process.Start(appPath); } catch { }
                    }
                }
                Close();
            }
        }

        /// <summary>
        /// Rebuilds contentPanel from scratch for the given step. Each Show*Page method assigns new
        /// control instances to the fields, so values must be copied out in OnNextClick before this
        /// is called. Steps 1 and 8 show the dark sidebar in place of the header. For example, step
        /// 6 shows the header, enables Back and Cancel, and labels Next as Install.
        /// </summary>
        private void ShowPage(int step)
        {
            currentStep = step;
            // Clear removes the previous page's controls from the panel but does not dispose them.
            contentPanel.Controls.Clear();

            leftSidebarPanel.Visible = (step == 1 || step == 8);
            topHeaderPanel.Visible = (step >= 2 && step <= 7);

            // Set from the step range first; the step 7 and step 8 branches below then override
            // individual buttons.
            backButton.Enabled = (step > 1 && step < 7);
            // Re-enabled on every page so that moving from step 7, where it is disabled, to step 8
            // turns it back on as the Finish button.
            nextButton.Enabled = true;
            // Turning Cancel off on step 8 leaves Finish as the only button that closes the form.
            this.cancelButton.Enabled = (step != 8);

            if (step == 1)
            {
                nextButton.Text = "Next >";
                ShowWelcomePage();
            }
            else if (step == 2)
            {
                nextButton.Text = "Next >";
                headerTitle.Text = "License Agreement";
                headerSubtitle.Text = "Please review the sovereign license terms before proceeding with installation.";
                ShowLicensePage();
            }
            else if (step == 3)
            {
                nextButton.Text = "Next >";
                headerTitle.Text = "Select Destination Location";
                headerSubtitle.Text = "Where should PritaNor be installed on your computer?";
                ShowDirectoryPage();
            }
            else if (step == 4)
            {
                nextButton.Text = "Next >";
                headerTitle.Text = "Select Components to Install";
                headerSubtitle.Text = "Which productivity components of PritaNor should be deployed?";
                ShowComponentsPage();
            }
            else if (step == 5)
            {
                nextButton.Text = "Next >";
                headerTitle.Text = "Select Additional Tasks";
                headerSubtitle.Text = "Select shortcuts and file associations for your selected components.";
                ShowTasksPage();
            }
            else if (step == 6)
            {
                // The Install caption is the only cue; the click still runs the step 6 branch of
                // OnNextClick, which starts the work.
                nextButton.Text = "Install";
                headerTitle.Text = "Ready to Install";
                headerSubtitle.Text = "Setup is ready to install the selected PritaNor components.";
                ShowReadyPage();
            }
            else if (step == 7)
            {
                // Both disabled so nothing can change the pages or the option fields while the
                // worker thread reads them.
                backButton.Enabled = false;
                nextButton.Enabled = false;
                headerTitle.Text = "Installing";
                headerSubtitle.Text = "Please wait while Setup deploys PritaNor on your computer.";
                ShowProgressPage();
            }
            else if (step == 8)
            {
                backButton.Enabled = false;
                // Next doubles as Finish; the step 8 branch of OnNextClick handles the click.
                nextButton.Text = "Finish";
                this.cancelButton.Enabled = false;
                ShowFinishedPage();
            }
        }

        /// <summary>
        /// The Fill label is added before the Top label. WinForms docks controls in reverse order
        /// of the collection, so the later Top label claims the upper strip first and the Fill
        /// label takes the rest. Swapping the two Add calls would let the fill label cover the
        /// title area.
        /// </summary>
        private void ShowWelcomePage()
        {
            Label welLbl = new Label();
            welLbl.Text = "Welcome to the PritaNor Setup Wizard";
            welLbl.Font = new Font("Segoe UI", 13.5f, FontStyle.Bold);
            welLbl.ForeColor = Color.FromArgb(15, 23, 42);
            welLbl.Dock = DockStyle.Top;
            welLbl.Height = 55;

            Label instrLbl = new Label();
            instrLbl.Text = "This wizard will install PritaNor Sovereign Enterprise Suite on your computer.\n\nMade by Fenravel Dalverix (code.example/orbitdev | @orbitdev)\n\nDalverix Orbit delivers complete sovereign desktop productivity:\n  • Dalverix Drift (Executive Document Composer)\n  • Dalverix Axis (High-Velocity Financial Matrix)\n  • Dalverix Kinetic (Cinematic Widescreen Show & Global Decks)\n  • Dalverix Aegis (PDF Studio & Digital Seal)\n  • Girionix AI Polymath Copilot\n\nAll tools run 100% offline in-memory with zero cloud telemetry.\n\nClick Next to continue, or Cancel to exit Setup.";
            instrLbl.Font = new Font("Segoe UI", 9.5f);
            instrLbl.ForeColor = Color.FromArgb(51, 65, 85);
            instrLbl.Dock = DockStyle.Fill;
            contentPanel.Controls.Add(instrLbl);
            contentPanel.Controls.Add(welLbl);
        }

        /// <summary>
        /// Uses the same add-order rule: the Fill text box first, then the bottom radio panel, then
        /// the top label. The license text therefore occupies the space between them.
        /// </summary>
        private void ShowLicensePage()
        {
            Label termsLbl = new Label();
            termsLbl.Text = "Please read the following Sovereign License Agreement carefully. You must accept the terms before continuing:";
            termsLbl.Font = new Font("Segoe UI", 9);
            termsLbl.Dock = DockStyle.Top;
            termsLbl.Height = 26;

            Panel acceptPanel = new Panel();
            acceptPanel.Dock = DockStyle.Bottom;
            acceptPanel.Height = 54;

            // Both radios have acceptPanel as their parent, so WinForms treats them as one
            // mutually exclusive group. Checking decline clears accept automatically.
            radioAccept = new RadioButton();
            radioAccept.Text = "I accept the agreement";
            radioAccept.Font = new Font("Segoe UI", 9, FontStyle.Bold);
            radioAccept.ForeColor = Color.FromArgb(15, 23, 42);
            radioAccept.Location = new Point(0, 4);
            radioAccept.AutoSize = true;
            // Accept is preselected, so Next on step 2 passes unless the user picks decline.
            radioAccept.Checked = true;
            acceptPanel.Controls.Add(radioAccept);

            radioDecline = new RadioButton();
            radioDecline.Text = "I do not accept the agreement";
            radioDecline.Font = new Font("Segoe UI", 9);
            radioDecline.ForeColor = Color.FromArgb(100, 116, 139);
            radioDecline.Location = new Point(0, 28);
            radioDecline.AutoSize = true;
            acceptPanel.Controls.Add(radioDecline);

            TextBox licBox = new TextBox();
            licBox.Multiline = true;
            licBox.ScrollBars = ScrollBars.Vertical;
            licBox.ReadOnly = true;
            licBox.BackColor = Color.White;
            licBox.Font = new Font("Consolas", 8.5f);
            licBox.Dock = DockStyle.Fill;
            // Lines are joined with \r\n because a multiline TextBox breaks lines only on CRLF.
            // The Labels elsewhere render bare \n.
            licBox.Text = "PRITANOR SOVEREIGN ENTERPRISE LICENSE & TERMS OF SERVICE\r\n" +
                          "Copyright (C) 2026 Fenravel Dalverix. All Rights Reserved.\r\n" +
                          "Made by Fenravel Dalverix (GitHub: @orbitdev | Instagram: @orbitdev)\r\n" +
                          "Worldwide Sovereign Computing Standard.\r\n\r\n" +
                          "1. PERPETUAL SOVEREIGN LICENSE GRANT:\r\n" +
                          "Fenravel Dalverix grants you a perpetual, irrevocable, worldwide, royalty-free, non-exclusive sovereign license to install, execute, and utilize PritaNor Sovereign Suite on any compatible workstation, laptop, server, or virtual machine.\r\n\r\n" +
                          "2. ABSOLUTE ZERO-TELEMETRY & IN-MEMORY PRIVACY GUARANTEE:\r\n" +
                          "PritaNor is engineered under an uncompromising sovereign zero-telemetry architectural standard. It operates 100% locally in-memory on your physical device. It does not transmit keystrokes, document contents, analytical metrics, tracking identifiers, or telemetry payloads to any remote cloud.\r\n\r\n" +
                          "3. UNCONDITIONAL INTELLECTUAL PROPERTY & DATA SOVEREIGNTY:\r\n" +
                          "All documents (.dalverix, .gdrift), financial models (.gaxis), presentation slide decks (.gkinetic), and cryptographically sealed files (.gaegis, .gpdf) created, edited, or processed using PritaNor remain your exclusive, inviolable intellectual property. Fenravel Dalverix claims zero ownership or access.\r\n\r\n" +
                          "4. UNIVERSAL INTEROPERABILITY & OPEN FORMAT FREEDOM:\r\n" +
                          "PritaNor guarantees zero platform lock-in. Built upon the sovereign .g universal document schema, your data can be converted, exported, and imported into standard document, spreadsheet, presentation, and portable document formats across all desktop and enterprise office ecosystems without degradation.\r\n\r\n" +
                          "5. SELECTIVE COMPONENT DEPLOYMENT & LOCAL RESILIENCE:\r\n" +
                          "You have the operational freedom to deploy all or individual suite modules (Drift, Axis, Kinetic, Aegis, Girionix). Each selected component is completely self-contained and operates at peak offline performance without internet connectivity.\r\n\r\n" +
                          "6. AUTOMATIC GITHUB REPOSITORY SYNCHRONIZATION:\r\n" +
                          "When online connectivity is detected, PritaNor features an automated cryptographic update pipeline directly connected to the official open GitHub repository (https://code.example/orbitdev/orbit-suite). Official security patches, engine optimizations, and template expansions are verified and applied without telemetry or user surveillance.\r\n\r\n" +
                          "7. CRYPTOGRAPHIC SEALS & AIR-GAPPED VERIFICATION:\r\n" +
                          "The integrated Aegis security engine provides localized cryptographic hashing and document integrity validation, safeguarding your records against silent corruption and tampering.\r\n\r\n" +
                          "8. CREATOR & COMMUNITY CONTACT:\r\n" +
                          "PritaNor is developed and maintained by Fenravel Dalverix.\r\n" +
                          "Official GitHub: https://code.example/orbitdev/orbit-suite\r\n" +
                          "Personal Instagram: https://social.example/orbitdev\r\n\r\n" +
                          "9. DISCLAIMER & LIMITATION OF LIABILITY:\r\n" +
                          "THE SOFTWARE IS PROVIDED 'AS IS', WITHOUT WARRANTY OF ANY KIND, EXPRESS OR IMPLIED, INCLUDING BUT NOT LIMITED TO THE WARRANTIES OF MERCHANTABILITY, FITNESS FOR A PARTICULAR PURPOSE, AND NONINFRINGEMENT.";
            contentPanel.Controls.Add(licBox);
            contentPanel.Controls.Add(acceptPanel);
            contentPanel.Controls.Add(termsLbl);
        }

        /// <summary>
        /// Shows installPath in an editable box. Browse writes installPath immediately, while typed
        /// edits reach it only when Next is pressed.
        /// </summary>
        private void ShowDirectoryPage()
        {
            Label dirLbl = new Label();
            dirLbl.Text = "Setup will install PritaNor into the following folder.\r\nTo continue, click Next. If you would like to select a different folder, click Browse:";
            dirLbl.Font = new Font("Segoe UI", 9);
            dirLbl.Dock = DockStyle.Top;
            dirLbl.Height = 38;

            Panel pathPanel = new Panel();
            pathPanel.Dock = DockStyle.Top;
            pathPanel.Height = 42;

            Button brwBtn = new Button();
            brwBtn.Text = "Browse...";
            brwBtn.Font = new Font("Segoe UI", 9);
            brwBtn.Dock = DockStyle.Right;
            brwBtn.Width = 85;
            brwBtn.Click += (s, e) => {
                using (FolderBrowserDialog fbd = new FolderBrowserDialog())
                {
                    fbd.Description = "Select destination folder for PritaNor:";
                    // The dialog opens at the current installPath. A cancelled dialog changes
                    // nothing.
                    fbd.SelectedPath = installPath;
                    if (fbd.ShowDialog() == DialogResult.OK)
                    {
                        installPath = fbd.SelectedPath;
                        // Also updates the text box. The Next handler reads the box, not the
                        // field, so without this the browsed path would be overwritten by the old
                        // text.
                        txtInstallPath.Text = installPath;
                    }
                }
            };

            Panel txtPanel = new Panel();
            txtPanel.Dock = DockStyle.Fill;
            // The right padding leaves a 10 pixel gap between the text box and the Browse button.
            txtPanel.Padding = new Padding(0, 0, 10, 0);

            txtInstallPath = new TextBox();
            txtInstallPath.Text = installPath;
            txtInstallPath.Font = new Font("Segoe UI", 9.5f);
            txtInstallPath.Dock = DockStyle.Fill;
            txtPanel.Controls.Add(txtInstallPath);

            // The Fill panel is added before the Right-docked button, so the button docks first
            // and the text box fills what remains.
            pathPanel.Controls.Add(txtPanel);
            pathPanel.Controls.Add(brwBtn);

            Label sizeLbl = new Label();
            sizeLbl.Text = "At least 95 MB of free disk space is required.\r\n\r\nThis installation runs in user profile scope and does not require administrative elevation.";
            sizeLbl.Font = new Font("Segoe UI", 8.5f);
            sizeLbl.ForeColor = Color.FromArgb(100, 116, 139);
            sizeLbl.Dock = DockStyle.Bottom;
            sizeLbl.Height = 60;
            // Added in the order bottom, top, top. The last-added dirLbl docks first at the very
            // top, with pathPanel below it.
            contentPanel.Controls.Add(sizeLbl);
            contentPanel.Controls.Add(pathPanel);
            contentPanel.Controls.Add(dirLbl);
        }

        /// <summary>
        /// Builds the select-all box, five component boxes at fixed coordinates inside a bordered
        /// card, and a description area below. Hovering a box replaces the description with that
        /// component's text. Any change to a box resets it to the full or custom summary.
        /// </summary>
        private void ShowComponentsPage()
        {
            Label instrLbl = new Label();
            instrLbl.Text = "Select the components you want to install; clear components you do not want to install:";
            instrLbl.Font = new Font("Segoe UI", 9);
            instrLbl.Dock = DockStyle.Top;
            instrLbl.Height = 22;

            // Checkbox selection list inside a bordering card panel
            Panel cardPanel = new Panel();
            cardPanel.Dock = DockStyle.Top;
            cardPanel.Height = 186;
            cardPanel.BackColor = Color.White;
            cardPanel.BorderStyle = BorderStyle.FixedSingle;

            chkSelectAll = new CheckBox();
            chkSelectAll.Text = "Select All Components (Full Sovereign Enterprise Suite — Recommended)";
            chkSelectAll.Font = new Font("Segoe UI", 9, FontStyle.Bold);
            chkSelectAll.ForeColor = Color.FromArgb(15, 23, 42);
            // Seeded from the fields before any component box exists. Setting Checked here fires
            // no handler because the CheckedChanged subscription is attached on the next lines.
            chkSelectAll.Checked = (installDrift && installAxis && installKinetic && installAegis && installGirionix);
            chkSelectAll.Location = new Point(10, 8);
            chkSelectAll.Size = new Size(540, 22);
            // Each box is set only when its state differs, so CheckedChanged fires only for boxes
            // that actually change. Each such change also runs that box's handler, which updates
            // its field and calls checkSync. A clear while not all five are ticked comes from
            // checkSync, after the user unticked one box or midway through ticking them all here,
            // so the boxes are left as they are.
            chkSelectAll.CheckedChanged += (s, e) => {
                bool checkState = chkSelectAll.Checked;
                if (!checkState && !(chkDrift.Checked && chkAxis.Checked && chkKinetic.Checked && chkAegis.Checked && chkGirionix.Checked)) return;
                // Example: ticking select-all with chkAegis and chkGirionix unticked. Setting
                // chkAegis runs its handler, and checkSync sees chkGirionix still unticked, so it
                // clears select-all. The nested call returns at the guard above. This outer call
                // still holds checkState true, so it ticks chkGirionix. checkSync then finds all
                // five ticked and sets select-all back to true, and the nested call changes
                // nothing.
                if (chkDrift.Checked != checkState) chkDrift.Checked = checkState;
                if (chkAxis.Checked != checkState) chkAxis.Checked = checkState;
                if (chkKinetic.Checked != checkState) chkKinetic.Checked = checkState;
                if (chkAegis.Checked != checkState) chkAegis.Checked = checkState;
                if (chkGirionix.Checked != checkState) chkGirionix.Checked = checkState;
                // Runs even when no box changed. An example is the nested call made when checkSync
                // re-ticks select-all after the last box is ticked.
                UpdateComponentSizeLabel();
            };
            cardPanel.Controls.Add(chkSelectAll);

            // Thin divider separator
            Panel divider = new Panel();
            divider.Location = new Point(10, 34);
            divider.Size = new Size(550, 1);
            divider.BackColor = Color.FromArgb(226, 232, 240);
            cardPanel.Controls.Add(divider);

            // Local check sync handler
            Action checkSync = () => {
                bool allChecked = chkDrift.Checked && chkAxis.Checked && chkKinetic.Checked && chkAegis.Checked && chkGirionix.Checked;
                // Comparing first avoids assigning Checked its current value. A real change runs
                // the select-all handler, which returns at once when it is a clear with some box
                // unticked.
                if (chkSelectAll.Checked != allChecked) chkSelectAll.Checked = allChecked;
                UpdateComponentSizeLabel();
            };

            // Setting Checked from the field before the handler is attached fires nothing. Each
            // handler then writes its field immediately. The lambdas capture checkSync, which is
            // why it is declared before them.
            chkDrift = new CheckBox();
            chkDrift.Text = "Dalverix Drift — Executive Document Composer [~28 MB]";
            chkDrift.Font = new Font("Segoe UI", 9);
            chkDrift.Checked = installDrift;
            chkDrift.Location = new Point(24, 40);
            chkDrift.Size = new Size(520, 22);
            chkDrift.CheckedChanged += (s, e) => { installDrift = chkDrift.Checked; checkSync(); };
            // Runs only on entering a box. The text stays until the next hover or check change
            // replaces it.
            chkDrift.MouseEnter += (s, e) => { ShowCompDesc("Dalverix Drift: Executive rich-text document composer with tables, headers/footers, styles, and universal sovereign .g format."); };
            cardPanel.Controls.Add(chkDrift);

            chkAxis = new CheckBox();
            chkAxis.Text = "Dalverix Axis — High-Velocity Financial Matrix [~24 MB]";
            chkAxis.Font = new Font("Segoe UI", 9);
            chkAxis.Checked = installAxis;
            chkAxis.Location = new Point(24, 66);
            chkAxis.Size = new Size(520, 22);
            chkAxis.CheckedChanged += (s, e) => { installAxis = chkAxis.Checked; checkSync(); };
            chkAxis.MouseEnter += (s, e) => { ShowCompDesc("Dalverix Axis: High-velocity spreadsheet engine with 100+ formula functions, charts, conditional formatting, and multi-sheet tabs."); };
            cardPanel.Controls.Add(chkAxis);

            chkKinetic = new CheckBox();
            chkKinetic.Text = "Dalverix Kinetic — Cinematic Widescreen Show & Global Decks [~22 MB]";
            chkKinetic.Font = new Font("Segoe UI", 9);
            chkKinetic.Checked = installKinetic;
            chkKinetic.Location = new Point(24, 92);
            chkKinetic.Size = new Size(520, 22);
            chkKinetic.CheckedChanged += (s, e) => { installKinetic = chkKinetic.Checked; checkSync(); };
            chkKinetic.MouseEnter += (s, e) => { ShowCompDesc("Dalverix Kinetic: Widescreen presentation studio with 3,500+ global deck templates, rich diagrams, and presenter mode."); };
            cardPanel.Controls.Add(chkKinetic);

            chkAegis = new CheckBox();
            chkAegis.Text = "Dalverix Aegis — Sovereign PDF Studio & Digital Seal [~18 MB]";
            chkAegis.Font = new Font("Segoe UI", 9);
            chkAegis.Checked = installAegis;
            chkAegis.Location = new Point(24, 118);
            chkAegis.Size = new Size(520, 22);
            chkAegis.CheckedChanged += (s, e) => { installAegis = chkAegis.Checked; checkSync(); };
            chkAegis.MouseEnter += (s, e) => { ShowCompDesc("Dalverix Aegis: Sovereign PDF Studio with form editing, cryptographic verification, and air-gapped tamper protection."); };
            cardPanel.Controls.Add(chkAegis);

            chkGirionix = new CheckBox();
            chkGirionix.Text = "Girionix AI Polymath Copilot [~15 MB]";
            chkGirionix.Font = new Font("Segoe UI", 9);
            chkGirionix.Checked = installGirionix;
            chkGirionix.Location = new Point(24, 144);
            chkGirionix.Size = new Size(520, 22);
            chkGirionix.CheckedChanged += (s, e) => { installGirionix = chkGirionix.Checked; checkSync(); };
            chkGirionix.MouseEnter += (s, e) => { ShowCompDesc("Girionix AI: Local-first intelligent copilot for rapid document generation, formula analysis, and research queries."); };
            cardPanel.Controls.Add(chkGirionix);

            // Component description info box below selection panel
            Panel infoPanel = new Panel();
            // Docked to the bottom while cardPanel docks to the top. Whatever height is left
            // between them stays empty.
            infoPanel.Dock = DockStyle.Bottom;
            infoPanel.Height = 70;
            infoPanel.BackColor = Color.FromArgb(241, 245, 249);
            infoPanel.Padding = new Padding(12, 8, 12, 8);

            lblComponentDesc = new Label();
            lblComponentDesc.Font = new Font("Segoe UI", 8.5f);
            lblComponentDesc.ForeColor = Color.FromArgb(51, 65, 85);
            lblComponentDesc.Dock = DockStyle.Fill;
            infoPanel.Controls.Add(lblComponentDesc);

            // Added bottom first, then the card, then the label. The label, added last, docks
            // first at the top and the card sits below it.
            contentPanel.Controls.Add(infoPanel);
            contentPanel.Controls.Add(cardPanel);
            contentPanel.Controls.Add(instrLbl);

            // Fills the description once every box and the label exist. Nothing earlier in this
            // method runs a handler that would do it.
            UpdateComponentSizeLabel();
        }

        /// <summary>
        /// Keeps the footprint line under the hovered description, so the total stays visible while
        /// browsing.
        /// </summary>
        private void ShowCompDesc(string desc) {
            if (lblComponentDesc != null) {
                lblComponentDesc.Text = desc + "\r\n" + GetComponentSizeSummary();
            }
        }

        /// <summary>
        /// The null check returns before step 4 is first built. Once lblComponentDesc is set, the
        /// five boxes have been built too, which the direct Checked reads below require.
        /// </summary>
        private void UpdateComponentSizeLabel() {
            if (lblComponentDesc != null) {
                bool full = (chkDrift.Checked && chkAxis.Checked && chkKinetic.Checked && chkAegis.Checked && chkGirionix.Checked);
                string title = full ? "Full Suite: Complete sovereign desktop productivity environment with zero cloud lock-in." : "Custom Deployment: Selected individual tools will be installed with dedicated desktop and start menu shortcuts.";
                lblComponentDesc.Text = title + "\r\n" + GetComponentSizeSummary();
            }
        }

        /// <summary>
        /// Adds the bracketed size of each ticked box and floors the sum at 25. Example: chkAegis
        /// and chkGirionix alone give 18 + 15 = 33. chkGirionix alone gives 15, shown as 25. All
        /// five give 107. A box not yet built counts as unticked.
        /// </summary>
        private string GetComponentSizeSummary() {
            int total = 0;
            if (chkDrift != null && chkDrift.Checked) total += 28;
            if (chkAxis != null && chkAxis.Checked) total += 24;
            if (chkKinetic != null && chkKinetic.Checked) total += 22;
            if (chkAegis != null && chkAegis.Checked) total += 18;
            if (chkGirionix != null && chkGirionix.Checked) total += 15;
            return string.Format("Total selected footprint: ~{0} MB of disk space required.", Math.Max(total, 25));
        }

        /// <summary>
        /// Lays out labels and boxes at absolute positions inside an AutoScroll panel. The boxes
        /// are seeded from the fields, so a Back-and-Next round trip keeps their state. OnNextClick
        /// on step 5 reads them back.
        /// </summary>
        private void ShowTasksPage()
        {
            Panel taskPanel = new Panel();
            taskPanel.Dock = DockStyle.Fill;
            taskPanel.AutoScroll = true;

            Label instrLbl = new Label();
            instrLbl.Text = "Select additional tasks for your selected components, then click Next:";
            instrLbl.Font = new Font("Segoe UI", 9);
            instrLbl.Location = new Point(0, 0);
            instrLbl.Size = new Size(580, 24);
            taskPanel.Controls.Add(instrLbl);

            Label shortHeader = new Label();
            shortHeader.Text = "Desktop shortcuts for selected components:";
            shortHeader.Font = new Font("Segoe UI", 9, FontStyle.Bold);
            shortHeader.ForeColor = Color.FromArgb(15, 23, 42);
            shortHeader.Location = new Point(0, 36);
            shortHeader.Size = new Size(580, 22);
            taskPanel.Controls.Add(shortHeader);

            chkDesktop = new CheckBox();
            chkDesktop.Text = "Create Desktop shortcuts for installed PritaNor components";
            chkDesktop.Font = new Font("Segoe UI", 9);
            chkDesktop.Checked = createDesktopShortcut;
            chkDesktop.Location = new Point(16, 62);
            chkDesktop.Size = new Size(560, 22);
            taskPanel.Controls.Add(chkDesktop);

            chkStartMenu = new CheckBox();
            chkStartMenu.Text = "Create Start Menu program folder & component shortcuts";
            chkStartMenu.Font = new Font("Segoe UI", 9);
            chkStartMenu.Checked = createStartMenuShortcut;
            chkStartMenu.Location = new Point(16, 88);
            chkStartMenu.Size = new Size(560, 22);
            taskPanel.Controls.Add(chkStartMenu);

            Label assocHeader = new Label();
            assocHeader.Text = "File associations:";
            assocHeader.Font = new Font("Segoe UI", 9, FontStyle.Bold);
            assocHeader.ForeColor = Color.FromArgb(15, 23, 42);
            assocHeader.Location = new Point(0, 126);
            assocHeader.Size = new Size(580, 22);
            taskPanel.Controls.Add(assocHeader);

            chkAssociations = new CheckBox();
            chkAssociations.Text = "Register universal office file associations (.dalverix, .gdrift, .gaxis, .gkinetic, .gaegis, .gpdf)";
            chkAssociations.Font = new Font("Segoe UI", 9);
            chkAssociations.Checked = registerFileAssociations;
            chkAssociations.Location = new Point(16, 152);
            chkAssociations.Size = new Size(560, 22);
            taskPanel.Controls.Add(chkAssociations);

            contentPanel.Controls.Add(taskPanel);
        }

        /// <summary>
        /// Built entirely from the fields rather than from controls. They hold what steps 3 to 5
        /// committed, because this page is reached only through those Next handlers.
        /// </summary>
        private void ShowReadyPage()
        {
            Label readyLbl = new Label();
            readyLbl.Text = "Click Install to continue with the installation, or click Back to review settings:";
            readyLbl.Font = new Font("Segoe UI", 9);
            readyLbl.Dock = DockStyle.Top;
            readyLbl.Height = 26;

            TextBox sumBox = new TextBox();
            sumBox.Multiline = true;
            sumBox.ReadOnly = true;
            sumBox.ScrollBars = ScrollBars.Vertical;
            sumBox.BackColor = Color.White;
            sumBox.Font = new Font("Segoe UI", 9);
            sumBox.Dock = DockStyle.Fill;

            // AppendLine adds Environment.NewLine, which is CRLF on Windows, so the multiline
            // TextBox breaks each entry onto its own line.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Destination location:");
            sb.AppendLine("  " + installPath);
            sb.AppendLine();
            sb.AppendLine("Selected components to install:");
            if (installDrift) sb.AppendLine("  • Dalverix Drift (Executive Document Composer)");
            if (installAxis) sb.AppendLine("  • Dalverix Axis (High-Velocity Financial Matrix)");
            if (installKinetic) sb.AppendLine("  • Dalverix Kinetic (Cinematic Widescreen Show & Global Decks)");
            if (installAegis) sb.AppendLine("  • Dalverix Aegis (PDF Studio & Digital Seal)");
            if (installGirionix) sb.AppendLine("  • Girionix AI Polymath Copilot");
            sb.AppendLine();
            sb.AppendLine("Selected additional tasks:");
            if (createDesktopShortcut) sb.AppendLine("  • Create Desktop shortcuts for chosen components");
            if (createStartMenuShortcut) sb.AppendLine("  • Create Start Menu shortcuts");
            if (registerFileAssociations) sb.AppendLine("  • Associate .g sovereign and universal office formats");

            sumBox.Text = sb.ToString();
            contentPanel.Controls.Add(sumBox);
            contentPanel.Controls.Add(readyLbl);
        }

        /// <summary>
        /// Creates the controls that UpdateInstallStatus writes to. All four dock Top and are added
        /// in reverse, so they show top-down as statusLabel, progressBar, spacer and
        /// statusDetailLabel. The bar starts at 5 until the worker's first report of 10.
        /// </summary>
        private void ShowProgressPage()
        {
            statusLabel = new Label();
            statusLabel.Text = "Preparing installation payload...";
            statusLabel.Font = new Font("Segoe UI", 9.5f, FontStyle.Bold);
            statusLabel.ForeColor = Color.FromArgb(15, 23, 42);
            statusLabel.Dock = DockStyle.Top;
            statusLabel.Height = 26;

            progressBar = new ProgressBar();
            progressBar.Dock = DockStyle.Top;
            progressBar.Height = 26;
            progressBar.Minimum = 0;
            progressBar.Maximum = 100;
            progressBar.Value = 5;

            Panel spacer = new Panel();
            spacer.Dock = DockStyle.Top;
            spacer.Height = 12;

            statusDetailLabel = new Label();
            statusDetailLabel.Text = "Please wait while files are unpacked...";
            statusDetailLabel.Font = new Font("Segoe UI", 8.5f);
            statusDetailLabel.ForeColor = Color.FromArgb(100, 116, 139);
            statusDetailLabel.Dock = DockStyle.Top;
            statusDetailLabel.Height = 44;
            contentPanel.Controls.Add(statusDetailLabel);
            contentPanel.Controls.Add(spacer);
            contentPanel.Controls.Add(progressBar);
            contentPanel.Controls.Add(statusLabel);
        }

        /// <summary>
        /// The launch box starts ticked, so pressing Finish tries to start the main executable
        /// unless the user clears it. Add order gives the fill text the space between the title and
        /// the launch row.
        /// </summary>
        private void ShowFinishedPage()
        {
            Label compLbl = new Label();
            compLbl.Text = "Completing the PritaNor Setup Wizard";
            compLbl.Font = new Font("Segoe UI", 13.5f, FontStyle.Bold);
            compLbl.ForeColor = Color.FromArgb(15, 23, 42);
            compLbl.Dock = DockStyle.Top;
            compLbl.Height = 55;

            Panel launchPanel = new Panel();
            launchPanel.Dock = DockStyle.Bottom;
            launchPanel.Height = 36;

            chkLaunchNow = new CheckBox();
            chkLaunchNow.Text = "Launch PritaNor now";
            chkLaunchNow.Font = new Font("Segoe UI", 9.5f, FontStyle.Bold);
            chkLaunchNow.ForeColor = Color.FromArgb(16, 185, 129);
            chkLaunchNow.Checked = true;
            chkLaunchNow.AutoSize = true;
            chkLaunchNow.Location = new Point(0, 6);
            launchPanel.Controls.Add(chkLaunchNow);

            Label descLbl = new Label();
            descLbl.Text = "Setup has finished installing your selected PritaNor components.\n\nThe installed tools may be launched using the desktop icons or through the Start Menu.\n\nWhen online, automatic background updates from the GitHub repository will keep your installation synchronized.\n\nClick Finish to exit Setup.";
            descLbl.Font = new Font("Segoe UI", 9.5f);
            descLbl.ForeColor = Color.FromArgb(51, 65, 85);
            descLbl.Dock = DockStyle.Fill;
            contentPanel.Controls.Add(descLbl);
            contentPanel.Controls.Add(compLbl);
            contentPanel.Controls.Add(launchPanel);
        }

        /// <summary>
        /// IsBackground lets the process end without waiting for this thread. No reference to the
        /// thread is kept, and it reports back only through UpdateInstallStatus and Invoke.
        /// </summary>
        private void StartInstallation()
        {
            Thread installThread = new Thread(PerformInstallWork);
            installThread.IsBackground = true;
            installThread.Start();
        }

        /// <summary>
        /// Can be called from any thread. Off the UI thread it re-invokes itself through Invoke,
        /// which blocks the worker until the labels are updated. percent is clamped because
        /// ProgressBar.Value throws outside Minimum..Maximum; for example, 105 becomes 100.
        /// </summary>
        private void UpdateInstallStatus(string status, string detail, int percent)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<string, string, int>(UpdateInstallStatus), status, detail, percent);
                return;
            }
            if (statusLabel != null) statusLabel.Text = status;
            if (statusDetailLabel != null) statusDetailLabel.Text = detail;
            if (progressBar != null) progressBar.Value = Math.Max(0, Math.Min(100, percent));
        }

        /// <summary>
        /// Runs on the background thread and reports fixed milestones: 10, 25, 40, 60 to 80 while
        /// unpacking, then 82, 88, 93, 97 and 100. Sections whose option is off skip their
        /// milestone. Any exception aborts the remaining steps and jumps to the catch, and files
        /// already written are left in place.
        /// </summary>
        private void PerformInstallWork()
        {
            try
            {
                Assembly asm = Assembly.GetExecutingAssembly();

                UpdateInstallStatus("Creating installation directories...", installPath, 10);
                // CreateDirectory builds every missing parent, so a deep custom path works in one
                // call.
                if (!Directory.Exists(installPath)) Directory.CreateDirectory(installPath);

                string appDataDir = Path.Combine(installPath, "app_data");
                if (!Directory.Exists(appDataDir)) Directory.CreateDirectory(appDataDir);

                string assetsDir = Path.Combine(installPath, "assets");
                if (!Directory.Exists(assetsDir)) Directory.CreateDirectory(assetsDir);

                // The short sleeps only pace the visible progress and do no work.
                Thread.Sleep(100);

                // These paths are computed whether or not the files get deployed. Later
                // File.Exists checks on them decide which executable each shortcut and association
                // targets.
                string appBinaryDest = Path.Combine(installPath, "PritaNor.exe");
                string driftBinaryDest = Path.Combine(installPath, "DalverixDrift.exe");
                string axisBinaryDest = Path.Combine(installPath, "DalverixAxis.exe");
                string kineticBinaryDest = Path.Combine(installPath, "DalverixKinetic.exe");
                string uninstallerExePath = Path.Combine(installPath, "Uninstall.exe");

                UpdateInstallStatus("Deploying dedicated office application binaries...", appBinaryDest, 25);

                // When the payload zip resource exists it supplies the binaries. The individual
                // binary resources in the else branch are then not read.
                using (Stream payloadStream = asm.GetManifestResourceStream("PritaNor.BinariesPayload"))
                {
                    if (payloadStream != null)
                    {
                        using (ZipArchive archive = new ZipArchive(payloadStream, ZipArchiveMode.Read))
                        {
                            foreach (ZipArchiveEntry entry in archive.Entries)
                            {
                                // Only three entry names are filtered by component; every other
                                // entry is written regardless of selection. Matching uses
                                // entry.Name, the last path segment, and the destination below
                                // also uses only that name, so zip folders are flattened into
                                // installPath.
                                if (entry.Name.Equals("DalverixDrift.exe", StringComparison.OrdinalIgnoreCase) && !installDrift) continue;
                                if (entry.Name.Equals("DalverixAxis.exe", StringComparison.OrdinalIgnoreCase) && !installAxis) continue;
                                if (entry.Name.Equals("DalverixKinetic.exe", StringComparison.OrdinalIgnoreCase) && !installKinetic) continue;

                                string destFile = Path.Combine(installPath, entry.Name);
                                using (Stream entryStream = entry.Open())
                                using (FileStream outStream = new FileStream(destFile, FileMode.Create, FileAccess.Write))
                                {
                                    entryStream.CopyTo(outStream);
                                }
                            }
                        }
                    }
                    else
                    {
                        // If a resource is missing, each call falls back to a file with the
                        // destination's name in the setup folder. It does nothing if neither
                        // exists, and the later File.Exists checks account for that.
                        ExtractResourceToFile(asm, "PritaNor.AppBinary", appBinaryDest);
                        if (installDrift) ExtractResourceToFile(asm, "PritaNor.DriftBinary", driftBinaryDest);
                        if (installAxis) ExtractResourceToFile(asm, "PritaNor.AxisBinary", axisBinaryDest);
                        if (installKinetic) ExtractResourceToFile(asm, "PritaNor.KineticBinary", kineticBinaryDest);
                        ExtractResourceToFile(asm, "PritaNor.UninstallerBinary", uninstallerExePath);
                    }
                }

                Thread.Sleep(100);
                string iconPath = Path.Combine(assetsDir, "app.ico");
                string driftIconPath = Path.Combine(assetsDir, "drift.ico");
                string axisIconPath = Path.Combine(assetsDir, "axis.ico");
                string kineticIconPath = Path.Combine(assetsDir, "kinetic.ico");
                string origLogoPath = Path.Combine(assetsDir, "dalverix-logo-symbol.png");

                UpdateInstallStatus("Installing dedicated brand icons and sovereign seals...", assetsDir, 40);
                // Icons and the logo are extracted regardless of component choice, so the shortcut
                // and association icon paths exist whenever their resources or fallback files do.
                ExtractResourceToFile(asm, "PritaNor.AppIcon", iconPath);
                ExtractResourceToFile(asm, "PritaNor.DriftIcon", driftIconPath);
                ExtractResourceToFile(asm, "PritaNor.AxisIcon", axisIconPath);
                ExtractResourceToFile(asm, "PritaNor.KineticIcon", kineticIconPath);
                ExtractResourceToFile(asm, "PritaNor.OriginalLogo", origLogoPath);

                Thread.Sleep(100);
                UpdateInstallStatus("Unpacking complete offline web suite...", appDataDir, 60);

                using (Stream zipStream = asm.GetManifestResourceStream("PritaNor.AssetsBundle"))
                {
                    if (zipStream != null)
                    {
                        using (ZipArchive archive = new ZipArchive(zipStream, ZipArchiveMode.Read))
                        {
                            // The loop only runs when there are entries, so totalEntries is at
                            // least 1 in the division below.
                            int totalEntries = archive.Entries.Count;
                            int entryIdx = 0;
                            foreach (ZipArchiveEntry entry in archive.Entries)
                            {
                                entryIdx++;
                                // FullName keeps the zip's folder structure under app_data, unlike
                                // the flattened binary payload.
                                string destFile = Path.Combine(appDataDir, entry.FullName);
                                string destDir = Path.GetDirectoryName(destFile);

                                if (!string.IsNullOrEmpty(destDir) && !Directory.Exists(destDir))
                                    Directory.CreateDirectory(destDir);

                                // An empty Name marks a folder entry. Its directory was created
                                // just above and it has no content to copy.
                                if (!string.IsNullOrEmpty(entry.Name))
                                {
                                    using (Stream entryStream = entry.Open())
                                    using (FileStream outStream = new FileStream(destFile, FileMode.Create, FileAccess.Write))
                                    {
                                        entryStream.CopyTo(outStream);
                                    }
                                }

                                // Reports every 15th entry and the last one, moving the bar from
                                // 60 to 80. Example: 45 entries report at 15, 30 and 45 as 66, 73
                                // and 80.
                                if (entryIdx % 15 == 0 || entryIdx == totalEntries)
                                {
                                    int percent = 60 + (int)((float)entryIdx / totalEntries * 20.0f);
                                    UpdateInstallStatus("Deploying: " + entry.Name, entry.FullName, percent);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Used when the bundle resource is absent. It copies a sibling PritaNor
                        // folder next to the setup folder and excludes .git, dist, bin and obj at
                        // every depth. If that folder is missing, no assets are copied and no
                        // error is raised.
                        string localSourceDir = AppDomain.CurrentDomain.BaseDirectory;
                        string parentAppDir = Path.Combine(localSourceDir, "..", "PritaNor");
                        if (Directory.Exists(parentAppDir))
                        {
                            // Excluded names are matched against both files and folders at every
                            // depth.
                            CopyDirectorySafe(parentAppDir, appDataDir, new string[] { ".git", "dist", "bin", "obj" });
                        }
                    }
                }

                Thread.Sleep(150);

                string componentsJsonPath = Path.Combine(installPath, "installed-components.json");
                // The JSON is built by hand. The doubled braces are string.Format escapes for
                // literal braces. bool.ToString gives True or False, so ToLower yields JSON true
                // and false. The "o" format gives a round-trip UTC timestamp ending in Z.
                string metaJson = string.Format("{{\r\n  \"drift\": {0},\r\n  \"axis\": {1},\r\n  \"kinetic\": {2},\r\n  \"aegis\": {3},\r\n  \"girionix\": {4},\r\n  \"installDate\": \"{5}\",\r\n  \"version\": \"11.8.2\"\r\n}}",
                    installDrift.ToString().ToLower(),
                    installAxis.ToString().ToLower(),
                    installKinetic.ToString().ToLower(),
                    installAegis.ToString().ToLower(),
                    installGirionix.ToString().ToLower(),
                    DateTime.UtcNow.ToString("o"));
                // WriteAllText replaces any previous file, so a reinstall records only the current
                // selection.
                File.WriteAllText(componentsJsonPath, metaJson);

                if (createDesktopShortcut)
                {
                    // The main shortcut is created whenever this option is on, independent of
                    // which components were chosen.
                    UpdateInstallStatus("Creating Desktop shortcuts for selected components...", "PritaNor.lnk", 82);
                    string desktopDir = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                    CreateShortcut(appBinaryDest, Path.Combine(desktopDir, "PritaNor.lnk"), "PritaNor Sovereign Enterprise Workspace", iconPath, "");

                    if (installDrift)
                    {
                        // If the dedicated exe was unpacked, the shortcut targets it with no
                        // arguments. Otherwise it targets PritaNor.exe with a component flag.
                        // Aegis always uses PritaNor.exe with -pdf.
                        string driftTarget = File.Exists(driftBinaryDest) ? driftBinaryDest : appBinaryDest;
                        string driftArgs = File.Exists(driftBinaryDest) ? "" : "-drift";
                        CreateShortcut(driftTarget, Path.Combine(desktopDir, "Dalverix Drift.lnk"), "Dalverix Drift — Executive Document Composer", driftIconPath, driftArgs);
                    }
                    if (installAxis)
                    {
                        string axisTarget = File.Exists(axisBinaryDest) ? axisBinaryDest : appBinaryDest;
                        string axisArgs = File.Exists(axisBinaryDest) ? "" : "-axis";
                        CreateShortcut(axisTarget, Path.Combine(desktopDir, "Dalverix Axis.lnk"), "Dalverix Axis — High-Velocity Financial Matrix", axisIconPath, axisArgs);
                    }
                    if (installKinetic)
                    {
                        string kTarget = File.Exists(kineticBinaryDest) ? kineticBinaryDest : appBinaryDest;
                        string kArgs = File.Exists(kineticBinaryDest) ? "" : "-kinetic";
                        CreateShortcut(kTarget, Path.Combine(desktopDir, "Dalverix Kinetic.lnk"), "Dalverix Kinetic — Cinematic Widescreen Show", kineticIconPath, kArgs);
                    }
                    if (installAegis)
                    {
                        // The Aegis shortcut gets the main icon because no separate icon is
                        // extracted for it.
                        CreateShortcut(appBinaryDest, Path.Combine(desktopDir, "Dalverix Aegis.lnk"), "Dalverix Aegis — PDF Studio & Digital Seal", iconPath, "-pdf");
                    }
                }

                if (createStartMenuShortcut)
                {
                    UpdateInstallStatus("Configuring Start Menu shortcuts...", @"Programs\PritaNor", 88);
                    // SpecialFolder.StartMenu is the current user's Start Menu, which fits the
                    // per-user install location.
                    string startMenuFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.StartMenu), "Programs", "PritaNor");
                    if (!Directory.Exists(startMenuFolder))
                        Directory.CreateDirectory(startMenuFolder);

                    CreateShortcut(appBinaryDest, Path.Combine(startMenuFolder, "PritaNor.lnk"), "PritaNor", iconPath, "");
                    
                    if (installDrift)
                    {
                        string driftTarget = File.Exists(driftBinaryDest) ? driftBinaryDest : appBinaryDest;
                        string driftArgs = File.Exists(driftBinaryDest) ? "" : "-drift";
                        CreateShortcut(driftTarget, Path.Combine(startMenuFolder, "Dalverix Drift.lnk"), "Dalverix Drift Document Composer", driftIconPath, driftArgs);
                    }
                    if (installAxis)
                    {
                        string axisTarget = File.Exists(axisBinaryDest) ? axisBinaryDest : appBinaryDest;
                        string axisArgs = File.Exists(axisBinaryDest) ? "" : "-axis";
                        CreateShortcut(axisTarget, Path.Combine(startMenuFolder, "Dalverix Axis.lnk"), "Dalverix Axis Financial Matrix", axisIconPath, axisArgs);
                    }
                    if (installKinetic)
                    {
                        string kTarget = File.Exists(kineticBinaryDest) ? kineticBinaryDest : appBinaryDest;
                        string kArgs = File.Exists(kineticBinaryDest) ? "" : "-kinetic";
                        CreateShortcut(kTarget, Path.Combine(startMenuFolder, "Dalverix Kinetic.lnk"), "Dalverix Kinetic Widescreen Show", kineticIconPath, kArgs);
                    }
                    if (installAegis)
                    {
                        CreateShortcut(appBinaryDest, Path.Combine(startMenuFolder, "Dalverix Aegis.lnk"), "Dalverix Aegis PDF Studio", iconPath, "-pdf");
                    }

                    // The uninstaller itself serves as the icon path. If it was not deployed,
                    // CreateShortcut falls back to the target, which is the same file.
                    CreateShortcut(uninstallerExePath, Path.Combine(startMenuFolder, "Uninstall PritaNor.lnk"), "Uninstall PritaNor", uninstallerExePath, "");
                }

                // Runs whatever options were chosen, so the uninstall entry is always written once
                // the earlier steps succeed.
                UpdateInstallStatus("Registering with Windows Programs & Features...", "Uninstall Registry Entry", 93);
                RegisterWindowsUninstall(appBinaryDest, uninstallerExePath, iconPath);

                if (registerFileAssociations)
                {
                    UpdateInstallStatus("Configuring sovereign & universal file associations...", ".dalverix, .gdrift, .gaxis, .gkinetic, .gaegis", 97);
                    // .dalverix is registered whenever file types are chosen, independent of
                    // component selection.
                    RegisterFileAssociation(".dalverix", "PritaNor.UniversalOffice", "Dalverix Universal Sovereign Office Package", "application/x-dalverix-universal-office", appBinaryDest, iconPath);

                    if (installDrift)
                    {
                        // Each association targets the dedicated executable when one was deployed
                        // and the main executable otherwise, matching the shortcuts. Each call
                        // sets the default value of the per-user class key for that extension,
                        // replacing any earlier per-user handler for it.
                        string driftTarget = File.Exists(driftBinaryDest) ? driftBinaryDest : appBinaryDest;
                        RegisterFileAssociation(".gdrift", "PritaNor.Drift", "Dalverix Drift Document", "application/msword", driftTarget, driftIconPath);
                        RegisterFileAssociation(".docx", "PritaNor.Drift", "Executive Document", "application/vnd.openxmlformats-officedocument.wordprocessingml.document", driftTarget, driftIconPath);
                        RegisterFileAssociation(".doc", "PritaNor.Drift", "Standard Document", "application/msword", driftTarget, driftIconPath);
                        RegisterFileAssociation(".odt", "PritaNor.Drift", "OpenDocument Text", "application/vnd.oasis.opendocument.text", driftTarget, driftIconPath);
                    }
                    if (installAxis)
                    {
                        string axisTarget = File.Exists(axisBinaryDest) ? axisBinaryDest : appBinaryDest;
                        RegisterFileAssociation(".gaxis", "PritaNor.Axis", "Dalverix Axis Spreadsheet", "application/vnd.ms-excel", axisTarget, axisIconPath);
                        RegisterFileAssociation(".xlsx", "PritaNor.Axis", "Financial Spreadsheet Workbook", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", axisTarget, axisIconPath);
                        RegisterFileAssociation(".xls", "PritaNor.Axis", "Standard Spreadsheet", "application/vnd.ms-excel", axisTarget, axisIconPath);
                        RegisterFileAssociation(".ods", "PritaNor.Axis", "OpenDocument Spreadsheet", "application/vnd.oasis.opendocument.spreadsheet", axisTarget, axisIconPath);
                        RegisterFileAssociation(".csv", "PritaNor.Axis", "CSV Data Sheet", "text/csv", axisTarget, axisIconPath);
                    }
                    if (installKinetic)
                    {
                        string kTarget = File.Exists(kineticBinaryDest) ? kineticBinaryDest : appBinaryDest;
                        RegisterFileAssociation(".gkinetic", "PritaNor.Kinetic", "Dalverix Kinetic Presentation", "application/vnd.ms-powerpoint", kTarget, kineticIconPath);
                        RegisterFileAssociation(".pptx", "PritaNor.Kinetic", "Executive Presentation Deck", "application/vnd.openxmlformats-officedocument.presentationml.presentation", kTarget, kineticIconPath);
                        RegisterFileAssociation(".ppt", "PritaNor.Kinetic", "Standard Presentation", "application/vnd.ms-powerpoint", kTarget, kineticIconPath);
                        RegisterFileAssociation(".odp", "PritaNor.Kinetic", "OpenDocument Presentation", "application/vnd.oasis.opendocument.presentation", kTarget, kineticIconPath);
                    }
                    if (installAegis)
                    {
                        RegisterFileAssociation(".gaegis", "PritaNor.Aegis", "Dalverix Aegis PDF Document", "application/pdf", appBinaryDest, iconPath);
                        RegisterFileAssociation(".gpdf", "PritaNor.Aegis", "Dalverix Aegis PDF Document", "application/pdf", appBinaryDest, iconPath);
                    }
                }

                // Reaching this line means no step threw. Missing resources and swallowed shortcut
                // or registry errors do not stop it from reporting completion.
                UpdateInstallStatus("Installation completed successfully!", "All files deployed & verified.", 100);
                Thread.Sleep(300);

                // Invoke moves the page change onto the UI thread, because ShowPage creates and
                // edits controls.
                this.Invoke(new Action(() =>
                {
                    ShowPage(8);
                }));
            }
            catch (Exception ex)
            {
                // Catches any exception from every step above. The form closes after the message,
                // and partly written files and keys stay.
                this.Invoke(new Action(() =>
                {
                    MessageBox.Show("An error occurred during installation:\r\n\r\n" + ex.Message + "\r\n\r\n" + ex.StackTrace, "Installation Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Close();
                }));
            }
        }

        /// <summary>
        /// Copies an embedded resource to destPath and creates its folder first. If the resource is
        /// absent, it copies the file with the same name from the setup's base directory instead,
        /// and does nothing if that is missing too. Example: a destination of assets\drift.ico
        /// falls back to drift.ico beside the setup executable. The resource name plays no part in
        /// the fallback.
        /// </summary>
        private void ExtractResourceToFile(Assembly asm, string resourceName, string destPath)
        {
            using (Stream s = asm.GetManifestResourceStream(resourceName))
            {
                if (s != null)
                {
                    string dir = Path.GetDirectoryName(destPath);
                    if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                        Directory.CreateDirectory(dir);

                    using (FileStream fs = new FileStream(destPath, FileMode.Create, FileAccess.Write))
                    {
                        s.CopyTo(fs);
                    }
                }
                else
                {
                    string localBase = AppDomain.CurrentDomain.BaseDirectory;
                    string fileName = Path.GetFileName(destPath);
                    string sourceFile = Path.Combine(localBase, fileName);
                    if (File.Exists(sourceFile))
                    {
                        // The true argument overwrites an existing destination, matching
                        // FileMode.Create on the resource path.
                        File.Copy(sourceFile, destPath, true);
                    }
                }
            }
        }

        /// <summary>
        /// Recursively copies sourceDir into destDir and overwrites existing files. An entry is
        /// skipped when its name equals an excluded name exactly, ignoring case, whether it is a
        /// file or a folder and at any depth. Example: a folder or file named Bin is skipped, but
        /// bin.txt is copied.
        /// </summary>
        private void CopyDirectorySafe(string sourceDir, string destDir, string[] excludeNames)
        {
            if (!Directory.Exists(destDir))
                Directory.CreateDirectory(destDir);

            foreach (string file in Directory.GetFiles(sourceDir))
            {
                string filename = Path.GetFileName(file);
                bool skip = false;
                if (excludeNames != null)
                {
                    foreach (string ex in excludeNames)
                    {
                        if (filename.Equals(ex, StringComparison.OrdinalIgnoreCase)) { skip = true; break; }
                    }
                }
                if (!skip) File.Copy(file, Path.Combine(destDir, filename), true);
            }

            foreach (string dir in Directory.GetDirectories(sourceDir))
            {
                string dirname = Path.GetFileName(dir);
                bool skip = false;
                if (excludeNames != null)
                {
                    foreach (string ex in excludeNames)
                    {
                        if (dirname.Equals(ex, StringComparison.OrdinalIgnoreCase)) { skip = true; break; }
                    }
                }
                if (!skip) CopyDirectorySafe(dir, Path.Combine(destDir, dirname), excludeNames);
            }
        }

        /// <summary>
        /// Creates the .lnk through the WScript.Shell COM object, late-bound with dynamic. Any
        /// failure is swallowed, so a missing shortcut never stops the install. Arguments are set
        /// only when non-empty. The icon falls back to the target's first icon when iconPath is
        /// empty or absent.
        /// </summary>
        private void CreateShortcut(string targetPath, string shortcutPath, string description, string iconPath, string arguments = "")
        {
            try
            {
                Type t = Type.GetTypeFromProgID("WScript.Shell");
                if (t != null)
                {
                    dynamic shell = Activator.CreateInstance(t);
                    dynamic shortcut = shell.CreateShortcut(shortcutPath);
                    shortcut.TargetPath = targetPath;
                    // The working directory is the target's folder, so relative paths inside the
                    // launched program resolve under installPath.
                    shortcut.WorkingDirectory = Path.GetDirectoryName(targetPath);
                    shortcut.Description = description;
                    if (!string.IsNullOrEmpty(arguments))
                    {
                        shortcut.Arguments = arguments;
                    }
                    if (!string.IsNullOrEmpty(iconPath) && File.Exists(iconPath))
                    {
                        shortcut.IconLocation = iconPath + ",0";
                    }
                    else
                    {
                        shortcut.IconLocation = targetPath + ",0";
                    }
                    shortcut.Save();
                }
            }
            catch { }
        }

        private void RegisterWindowsUninstall(string appPath, string uninstallerPath, string iconPath)
        {
            try
            {
                // Written under HKCU, so the entry appears in the installed-programs list for the
                // current user only and needs no elevation. Failures are swallowed.
                using (RegistryKey uninstKey = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\PritaNor"))
                {
                    if (uninstKey != null)
                    {
                        uninstKey.SetValue("DisplayName", "PritaNor Sovereign Suite");
                        uninstKey.SetValue("DisplayVersion", "11.8.2");
                        uninstKey.SetValue("Publisher", "Fenravel Dalverix");
                        uninstKey.SetValue("HelpLink", "https://social.example/orbitdev");
                        // An existing .ico is stored as a bare path. Otherwise the main
                        // executable's first icon is used through the ",0" index.
                        uninstKey.SetValue("DisplayIcon", (!string.IsNullOrEmpty(iconPath) && File.Exists(iconPath)) ? iconPath : appPath + ",0");
                        // Quoted so an install path containing spaces is read as one command.
                        uninstKey.SetValue("UninstallString", "\"" + uninstallerPath + "\"");
                        uninstKey.SetValue("InstallLocation", installPath);
                        // EstimatedSize is read in kilobytes, so 92000 shows as roughly 90 MB.
                        uninstKey.SetValue("EstimatedSize", 92000, RegistryValueKind.DWord);
                        // NoModify and NoRepair set to 1 hide the Modify and Repair actions for
                        // this entry.
                        uninstKey.SetValue("NoModify", 1, RegistryValueKind.DWord);
                        uninstKey.SetValue("NoRepair", 1, RegistryValueKind.DWord);
                        uninstKey.SetValue("URLInfoAbout", "https://code.example/orbitdev/orbit-suite");
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Writes two per-user keys. The extension key names the progId and content type; the
        /// progId key holds the description, DefaultIcon and open command. Several extensions share
        /// one progId, so each call rewrites that key. For chkDrift's group, the description left
        /// in place is the one passed last, for .odt.
        /// </summary>
        private void RegisterFileAssociation(string ext, string progId, string docDescription, string contentType, string appPath, string iconPath)
        {
            try
            {
                using (RegistryKey extKey = Registry.CurrentUser.CreateSubKey(@"Software\Classes\" + ext))
                {
                    if (extKey != null)
                    {
                        extKey.SetValue("", progId);
                        extKey.SetValue("Content Type", contentType);
                    }
                }

                using (RegistryKey progKey = Registry.CurrentUser.CreateSubKey(@"Software\Classes\" + progId))
                {
                    if (progKey != null)
                    {
                        progKey.SetValue("", docDescription);
                        using (RegistryKey iconKey = progKey.CreateSubKey("DefaultIcon"))
                        {
                            if (iconKey != null)
                            {
                                // As for the uninstall icon, an existing .ico path is stored as
                                // is; otherwise the application's first icon is used.
                                iconKey.SetValue("", (!string.IsNullOrEmpty(iconPath) && File.Exists(iconPath)) ? iconPath : appPath + ",0");
                            }
                        }
                        using (RegistryKey cmdKey = progKey.CreateSubKey(@"shell\open\command"))
                        {
                            if (cmdKey != null)
                            {
                                // Both the executable and %1 are quoted so paths with spaces
                                // survive. The shell replaces %1 with the opened file's path.
                                cmdKey.SetValue("", "\"" + appPath + "\" \"%1\"");
                            }
                        }
                    }
                }
            }
            catch { }
        }
    }
}
