/*
 * The main window of the file agent, acting as a passive view: button clicks, token edits and the
 * first show become events for a presenter. Every IMainView call is pushed onto the window's
 * thread before it touches a control. Folder rows and the about and settings pages are handed in
 * ready-made and only placed. Minimizing hides the window to the tray icon, and clicking the icon
 * or a balloon brings it back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using MiveTra.DigitalFactory.FileWatcher.Model;
using MiveTra.DigitalFactory.FileWatcher.UI.Helpers;

[assembly: InternalsVisibleTo("MiveTra.DigitalFactory.FileWatcher.Tests")]

namespace MiveTra.DigitalFactory.FileWatcher.UI.Forms
{
    using Resources = MiveTra.DigitalFactory.FileWatcher.Resources.Resources;

    /// <summary>
    /// The main window: access token, folder rows, start/stop, the import log and the tray icon.
    /// Every IMainView method may be called from a timer thread and runs on the window's thread.
    /// </summary>
    public class MainForm : Form, IMainView
    {
        /// <summary>
        /// The six buttons recoloured on each global mouse move; the array is built after
        /// InitializeComponent, once they exist.
        /// </summary>
        private readonly Button[] _FlatButtons;
        /// <summary>
        /// True only inside notifyIcon_Click; MainForm_Resize skips hiding while it is set.
        /// </summary>
        private bool _IsRestoring;

        public MainForm(GlobalMouseHandler mouseHandler)
        {
            InitializeComponent();

            // Must follow InitializeComponent, which creates the controls with their designer texts.
            TranslateTexts();

            _FlatButtons = new[] { btnSettings, btnAbout, btnHelp, btnTokenSettings, btnAddDirectory, btnStartStop };
            if (mouseHandler != null)
            {
                // Without a mouse handler, only the buttons' own FlatAppearance hover colour
                // applies.
                mouseHandler.TheMouseMoved += HighlightHoveredButton;
            }
        }

        public event EventHandler ValidateAccessToken;
        public event EventHandler ClickStartStop;
        public event EventHandler ClickTokenSettings;
        public event EventHandler ClickAddDirectoryConfig;
        public event EventHandler ClickTrayOrBalloonTip;
        public event EventHandler UpdateLogs;
        public event EventHandler ClickShowAbout;
        public event EventHandler ClickShowSettings;
        public event EventHandler ClickHelpConfigure;

        /// <summary>
        /// The page starts hidden; it covers the content once its own Show and BringToFront run.
        /// </summary>
        public void AddAboutView(AboutControl aboutView) => RunOnUiThread(() => AddOverContent(aboutView));

        public void AddSettingsView(SettingsControl settingsView) => RunOnUiThread(() => AddOverContent(settingsView));

        /// <summary>
        /// Rows stack top to bottom in the scrolling folder panel, in the order they are added.
        /// </summary>
        public void AddDirectoryConfigView(DirectoryTargetConfigurationControl view) => RunOnUiThread(() => flpDirectories.Controls.Add(view));

        public void SetAccessToken(string token) => RunOnUiThread(() => txtToken.Text = token);

        public void ShowTokenError() => RunOnUiThread(() => lblTokenError.Visible = true);

        public void RemoveTokenError() => RunOnUiThread(() => lblTokenError.Visible = false);

        /// <summary>
        /// NotifyIcon.Text takes at most 63 characters, so the status texts are kept short.
        /// </summary>
        public void SetTrayStatus(ApplicationState state) => RunOnUiThread(() =>
            notifyIcon.Text = Text + ": " + Resources.ResourceManager.GetString("TrayStatus" + state, Resources.Culture));

        public void ActivateStartButton(bool enabled) => RunOnUiThread(() => btnStartStop.Enabled = enabled);

        /// <summary>
        /// No folder can be added while the folders are watched.
        /// </summary>
        public void UpdateActionButtons(string label, bool running) => RunOnUiThread(() =>
        {
            btnStartStop.Text = label;
            btnAddDirectory.Enabled = !running;
        });

        /// <summary>
        /// The folder rows take their text on Leave, so moving the focus away commits what is typed.
        /// </summary>
        public void ReadDataFromInputs() => RunOnUiThread(() => btnStartStop.Focus());

        /// <summary>
        /// Shows an error balloon for about five seconds; clicking it restores the window through
        /// notifyIcon_Click.
        /// </summary>
        public void ShowErrorNotification(string title, string text) => RunOnUiThread(() =>
            notifyIcon.ShowBalloonTip(5000, title, text, ToolTipIcon.Error));

        public void FillLogDataGrid(List<ImportStatusEntry> entries) => RunOnUiThread(() =>
        {
            // AutoGenerateColumns is off, so only the Timestamp, FileName, Target and State
            // properties of each entry are shown.
            dgvLog.DataSource = entries;
            dgvLog.Visible = true;
        });

        public void HideLogTable() => RunOnUiThread(() => dgvLog.Visible = false);

        /// <summary>
        /// Called before the window is first shown when autostarted; the Resize handler hides it.
        /// </summary>
        public void MinimizeView() => RunOnUiThread(() =>
        {
            // Hide is called here as well, so the window ends up hidden whether or not Resize
            // runs.
            WindowState = FormWindowState.Minimized;
            Hide();
        });

        private void RunOnUiThread(Action action)
        {
            // BeginInvoke queues the action and returns at once, so a call from another thread
            // returns before the control changes, and queued calls run in their order.
            if (InvokeRequired)
            {
                BeginInvoke(action);
                return;
            }
            action();
        }

        private void AddOverContent(UserControl page)
        {
            // The bounds are copied once; the page is added to the form, not to the content panel,
            // so it can lie over the panel.
            page.Bounds = pnlContent.Bounds;
            Controls.Add(page);
        }

        private void HighlightHoveredButton()
        {
            var hovered = MouseMoveHelper.FindControlAtCursor(this);
            foreach (var button in _FlatButtons)
            {
                // Only the enabled button under the cursor is highlighted; every other button, and
                // a disabled one under the cursor, gets the normal colour.
                button.BackColor = button == hovered && button.Enabled ? GlobalColor.GrayHover : GlobalColor.GrayNotPrimary;
            }
        }

        private void RaiseValidateAccessToken() => ValidateAccessToken?.Invoke(txtToken.Text, EventArgs.Empty);

        private void txtToken_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Keeps the Enter key out of the box; Enter and the later Leave may both raise
                // ValidateAccessToken.
                e.SuppressKeyPress = true;
                RaiseValidateAccessToken();
            }
        }

        /// <summary>
        /// Leaving the box always raises validation, even when the text did not change.
        /// </summary>
        private void txtToken_Leave(object sender, EventArgs e) => RaiseValidateAccessToken();

        private void btnTokenSettings_Click(object sender, EventArgs e) => ClickTokenSettings?.Invoke(this, EventArgs.Empty);

        private void btnStartStop_Click(object sender, EventArgs e) => ClickStartStop?.Invoke(this, EventArgs.Empty);

        private void btnAddDirectory_Click(object sender, EventArgs e) => ClickAddDirectoryConfig?.Invoke(this, EventArgs.Empty);

        private void btnAbout_Click(object sender, EventArgs e) => ClickShowAbout?.Invoke(this, EventArgs.Empty);

        private void btnSettings_Click(object sender, EventArgs e) => ClickShowSettings?.Invoke(this, EventArgs.Empty);

        private void btnHelp_Click(object sender, EventArgs e) => ClickHelpConfigure?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Shown fires on the first display only, so the log is requested once.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e) => UpdateLogs?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// A minimized window goes to the tray.
        /// </summary>
        private void MainForm_Resize(object sender, EventArgs e)
        {
            // Hiding a minimized window leaves only the tray icon; _IsRestoring stops this while
            // notifyIcon_Click brings the window back.
            if (WindowState == FormWindowState.Minimized && !_IsRestoring)
            {
                Hide();
            }
        }

        private void notifyIcon_Click(object sender, EventArgs e)
        {
            // Mono raises Resize while the window is shown still minimized; that must not hide it.
            _IsRestoring = true;
            // Show comes before Normal, and Activate then brings the window to the front; the
            // presenter hears of the click last.
            Show();
            WindowState = FormWindowState.Normal;
            _IsRestoring = false;
            Activate();
            ClickTrayOrBalloonTip?.Invoke(this, EventArgs.Empty);
        }

        ///<summary>
        ///Clean up any resources being used.
        ///</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // Mono's Container leaves the tray icon undisposed, and its finalizer then fails
                // once the display connection is closed.
                notifyIcon.Dispose();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            notifyIcon = new NotifyIcon(components);
            btnSettings = new Button();
            btnAbout = new Button();
            btnHelp = new Button();
            pnlContent = new Panel();
            lblToken = new Label();
            txtToken = new TextBox();
            btnTokenSettings = new Button();
            lblTokenError = new Label();
            btnAddDirectory = new Button();
            btnStartStop = new Button();
            flpDirectories = new FlowLayoutPanel();
            dgvLog = new DataGridView();
            colTimestamp = new DataGridViewTextBoxColumn();
            colFileName = new DataGridViewTextBoxColumn();
            colTarget = new DataGridViewTextBoxColumn();
            colState = new DataGridViewTextBoxColumn();
            pnlContent.SuspendLayout();
            ((ISupportInitialize)dgvLog).BeginInit();
            SuspendLayout();
            // 
            // notifyIcon
            // 
            notifyIcon.Icon = SystemIcons.Application;
            notifyIcon.Text = "FENTAVAN File Agent";
            notifyIcon.Visible = true;
            notifyIcon.Click += notifyIcon_Click;
            notifyIcon.BalloonTipClicked += notifyIcon_Click;
            // 
            // btnSettings
            // 
            InitializeFlatButton(btnSettings, "btnSettings", new Point(402, 8), new Size(100, 30), 0, "Einstellungen");
            btnSettings.Click += btnSettings_Click;
            // 
            // btnAbout
            // 
            InitializeFlatButton(btnAbout, "btnAbout", new Point(508, 8), new Size(100, 30), 1, "Über");
            btnAbout.Click += btnAbout_Click;
            // 
            // btnHelp
            // 
            InitializeFlatButton(btnHelp, "btnHelp", new Point(614, 8), new Size(100, 30), 2, "Hilfe");
            btnHelp.Click += btnHelp_Click;
            // 
            // pnlContent
            // 
            pnlContent.Controls.Add(lblToken);
            pnlContent.Controls.Add(txtToken);
            pnlContent.Controls.Add(btnTokenSettings);
            pnlContent.Controls.Add(lblTokenError);
            pnlContent.Controls.Add(btnAddDirectory);
            pnlContent.Controls.Add(btnStartStop);
            pnlContent.Controls.Add(flpDirectories);
            pnlContent.Controls.Add(dgvLog);
            pnlContent.Location = new Point(9, 46);
            pnlContent.Margin = new Padding(0);
            pnlContent.Name = "pnlContent";
            pnlContent.Size = new Size(706, 526);
            pnlContent.TabIndex = 3;
            // 
            // lblToken
            // 
            lblToken.AutoSize = true;
            lblToken.Font = new Font("Segoe UI", 11F, FontStyle.Bold, GraphicsUnit.Point);
            lblToken.ForeColor = GlobalColor.DarkBluePrimary;
            lblToken.Location = new Point(0, 5);
            lblToken.Name = "lblToken";
            lblToken.Size = new Size(95, 20);
            lblToken.TabIndex = 0;
            lblToken.Text = "Zugangstoken";
            // 
            // txtToken
            // 
            txtToken.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point);
            txtToken.Location = new Point(130, 3);
            txtToken.Name = "txtToken";
            txtToken.Size = new Size(350, 25);
            txtToken.TabIndex = 1;
            txtToken.KeyDown += txtToken_KeyDown;
            txtToken.Leave += txtToken_Leave;
            // 
            // btnTokenSettings
            // 
            InitializeFlatButton(btnTokenSettings, "btnTokenSettings", new Point(490, 0), new Size(216, 30), 2, "Zugangstoken holen");
            btnTokenSettings.Click += btnTokenSettings_Click;
            // 
            // lblTokenError
            // 
            lblTokenError.AutoSize = true;
            lblTokenError.ForeColor = Color.Red;
            lblTokenError.Location = new Point(130, 32);
            lblTokenError.Name = "lblTokenError";
            lblTokenError.Size = new Size(180, 15);
            lblTokenError.TabIndex = 3;
            lblTokenError.Text = "Das Zugangstoken ist ungültig.";
            lblTokenError.Visible = false;
            // 
            // btnAddDirectory
            // 
            InitializeFlatButton(btnAddDirectory, "btnAddDirectory", new Point(0, 56), new Size(160, 30), 4, "Ordner hinzufügen");
            btnAddDirectory.Click += btnAddDirectory_Click;
            // 
            // btnStartStop
            // 
            InitializeFlatButton(btnStartStop, "btnStartStop", new Point(586, 56), new Size(120, 30), 5, "Start");
            btnStartStop.Click += btnStartStop_Click;
            // 
            // flpDirectories
            // 
            flpDirectories.AutoScroll = true;
            flpDirectories.BorderStyle = BorderStyle.FixedSingle;
            flpDirectories.FlowDirection = FlowDirection.TopDown;
            flpDirectories.Location = new Point(0, 94);
            flpDirectories.Name = "flpDirectories";
            flpDirectories.Size = new Size(706, 250);
            flpDirectories.TabIndex = 6;
            flpDirectories.WrapContents = false;
            // 
            // dgvLog
            // 
            dgvLog.AllowUserToAddRows = false;
            dgvLog.AllowUserToDeleteRows = false;
            dgvLog.AllowUserToResizeRows = false;
            dgvLog.AutoGenerateColumns = false;
            dgvLog.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvLog.BackgroundColor = Color.White;
            dgvLog.Columns.AddRange(new DataGridViewColumn[] { colTimestamp, colFileName, colTarget, colState });
            dgvLog.Location = new Point(0, 352);
            dgvLog.Name = "dgvLog";
            dgvLog.ReadOnly = true;
            dgvLog.RowHeadersVisible = false;
            dgvLog.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvLog.Size = new Size(706, 174);
            dgvLog.TabIndex = 7;
            dgvLog.Visible = false;
            // 
            // colTimestamp
            // 
            colTimestamp.DataPropertyName = "Timestamp";
            colTimestamp.DefaultCellStyle.Format = "yyyy-MM-dd HH:mm:ss";
            colTimestamp.HeaderText = "Zeitpunkt";
            colTimestamp.Name = "colTimestamp";
            // 
            // colFileName
            // 
            colFileName.DataPropertyName = "FileName";
            colFileName.HeaderText = "Datei";
            colFileName.Name = "colFileName";
            // 
            // colTarget
            // 
            colTarget.DataPropertyName = "Target";
            colTarget.HeaderText = "Ziel";
            colTarget.Name = "colTarget";
            // 
            // colState
            // 
            colState.DataPropertyName = "State";
            colState.HeaderText = "Status";
            colState.Name = "colState";
            // 
            // MainForm
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(724, 581);
            Controls.Add(btnSettings);
            Controls.Add(btnAbout);
            Controls.Add(btnHelp);
            Controls.Add(pnlContent);
            Name = "MainForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "FENTAVAN File Agent";
            Shown += MainForm_Shown;
            Resize += MainForm_Resize;
            pnlContent.ResumeLayout(false);
            pnlContent.PerformLayout();
            ((ISupportInitialize)dgvLog).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// The window's buttons share one flat look; their hover colour comes from HighlightHoveredButton.
        /// </summary>
        private static void InitializeFlatButton(Button button, string name, Point location, Size size, int tabIndex, string text)
        {
            button.BackColor = GlobalColor.GrayNotPrimary;
            button.FlatAppearance.BorderSize = 0;
            button.FlatAppearance.MouseDownBackColor = GlobalColor.GrayClick;
            button.FlatAppearance.MouseOverBackColor = GlobalColor.GrayHover;
            button.FlatStyle = FlatStyle.Flat;
            button.Font = new Font("Segoe UI Symbol", 9F, FontStyle.Regular, GraphicsUnit.Point);
            button.ForeColor = GlobalColor.DarkBluePrimary;
            button.Location = location;
            button.Name = name;
            button.Size = size;
            button.TabIndex = tabIndex;
            button.Text = text;
            // Turned off so that BackColor takes effect.
            button.UseVisualStyleBackColor = false;
        }

        #endregion

        /// <summary>
        /// Owns notifyIcon; Dispose frees the icon itself before disposing this container.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Internal rather than private so the test assembly named in InternalsVisibleTo can reach
        /// the controls.
        /// </summary>
        internal NotifyIcon notifyIcon;
        internal Button btnSettings;
        internal Button btnAbout;
        internal Button btnHelp;
        private Panel pnlContent;
        private Label lblToken;
        internal TextBox txtToken;
        internal Button btnTokenSettings;
        internal Label lblTokenError;
        internal Button btnAddDirectory;
        internal Button btnStartStop;
        internal FlowLayoutPanel flpDirectories;
        internal DataGridView dgvLog;
        private DataGridViewTextBoxColumn colTimestamp;
        private DataGridViewTextBoxColumn colFileName;
        private DataGridViewTextBoxColumn colTarget;
        private DataGridViewTextBoxColumn colState;

        /// <summary>
        /// Replaces the designer's default texts with resource texts. The token error and the start
        /// label keep the resource's casing, and UpdateActionButtons later replaces the start
        /// label.
        /// </summary>
        private void TranslateTexts()
        {
            btnSettings.Text = Resources.SettingsTitleLabel.FirstCharToUpper();
            btnAbout.Text = Resources.MainAboutButton.FirstCharToUpper();
            btnHelp.Text = Resources.MainHelpButton.FirstCharToUpper();
            lblToken.Text = Resources.MainTokenLabel.FirstCharToUpper();
            btnTokenSettings.Text = Resources.MainTokenButton.FirstCharToUpper();
            lblTokenError.Text = Resources.MainTokenInvalidError;
            btnAddDirectory.Text = Resources.MainAddDirectoryButton.FirstCharToUpper();
            btnStartStop.Text = Resources.ButtonStartLabel;
            colTimestamp.HeaderText = Resources.MainLogTimestampHeader.FirstCharToUpper();
            colFileName.HeaderText = Resources.MainLogFileNameHeader.FirstCharToUpper();
            colTarget.HeaderText = Resources.MainLogTargetHeader.FirstCharToUpper();
            colState.HeaderText = Resources.MainLogStateHeader.FirstCharToUpper();
        }
    }
}
