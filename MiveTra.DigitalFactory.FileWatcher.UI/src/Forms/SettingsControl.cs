/*
 * Provides a settings panel whose two check boxes report changes to their owner, and whose button
 * asks the owner to show the legal compliance content. ShowSettings copies the autostart and auto
 * update values from ApplicationSettings into the boxes, then shows the control and raises it
 * above its siblings. Each later box change is forwarded through a public event that carries the
 * new checked value. The auto update box also toggles the warning label. The back button hides the
 * control again.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using MiveTra.DigitalFactory.FileWatcher.Model;
using MiveTra.DigitalFactory.FileWatcher.UI.Helpers;

namespace MiveTra.DigitalFactory.FileWatcher.UI.Forms
{
    using Resources = MiveTra.DigitalFactory.FileWatcher.Resources.Resources;
    /// <summary>
    /// Control for the settings view.
    /// </summary>
    public class SettingsControl : UserControl, ISettingsView
    {
        /// <summary>
        /// Creates a new instance of the <see cref="SettingsControl"/>.
        /// </summary>
        public SettingsControl()
        {
            InitializeComponent();

            // Must follow InitializeComponent, because the labels it sets are created there and
            // their designer texts are overwritten.
            TranslateTexts();

            // The control stays hidden until ShowSettings is called.
            Hide();
        }

        /// <summary>
        /// Indicates that the autostart option has changed.
        /// </summary>
        public event EventHandler CheckAutostartChanged;

        /// <summary>
        /// Indicates that the auto update option has changed.
        /// </summary>
        public event EventHandler CheckAutoupdateChanged;

        /// <summary>
        /// Indicates that the legal button clicked.
        /// </summary>
        public event EventHandler ClickLegalCompliance;

        /// <summary>
        /// Displays the view.
        /// </summary>
        /// <param name="settings"></param>
        public void ShowSettings(ApplicationSettings settings)
        {
            // Assigning a different value raises CheckedChanged, which re-raises the public events
            // and updates the warning. The warning starts visible, which matches a box that starts
            // unchecked.
            checkBoxAutostart.Checked = settings.AutostartEnabled;
            // For example, AutoUpdateEnabled true flips a box that is unchecked, so
            // CheckAutoupdateChanged fires with true and the warning hides. False leaves an
            // unchecked box unchanged, so no event fires.
            checkBoxAutoUpdate.Checked = settings.AutoUpdateEnabled;

            // Show alone would leave the control behind any sibling added later to the same
            // parent, so BringToFront follows it.
            Show();
            BringToFront();
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // Undoes the BringToFront in ShowSettings so the control no longer sits above its
            // siblings in the parent.
            SendToBack();

            Hide();
        }

        private void checkBoxAutostart_CheckedChanged(object sender, EventArgs e)
        {
            // WinForms passes the check box as sender. Any other sender is ignored, so no event is
            // raised and the warning is left unchanged.
            if (sender is CheckBox checkBox)
            {
                // The sender passed on is the boxed new Checked value, not the check box, so
                // subscribers must cast sender to bool.
                CheckAutostartChanged?.Invoke(checkBox.Checked, EventArgs.Empty);
            }
        }

        private void checkBoxAutoupdate_CheckedChanged(object sender, EventArgs e)
        {
            if (sender is CheckBox checkBox)
            {
                CheckAutoupdateChanged?.Invoke(checkBox.Checked, EventArgs.Empty);
                // The warning is shown only while automatic updates are off.
                lblUpdateWarningMessage.Visible = !checkBox.Checked;
            }
        }

        private void btnLegalCompliance_Click(object sender, EventArgs e)
        {
            // Unlike the check box events, this passes the control itself as sender.
            ClickLegalCompliance?.Invoke(this, EventArgs.Empty);
        }

        ///<summary>
        ///Clean up any resources being used.
        ///</summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit Dispose, not from a finalizer. The
            // null check covers a control that never created a container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SettingsControl));
            btnBack = new System.Windows.Forms.Button();
            lblAutostart = new System.Windows.Forms.Label();
            lblSettingsTitle = new System.Windows.Forms.Label();
            pnlSettings = new System.Windows.Forms.Panel();
            lblUpdateWarningMessage = new System.Windows.Forms.Label();
            btnLegalCompliance = new System.Windows.Forms.Button();
            checkBoxAutoUpdate = new System.Windows.Forms.CheckBox();
            labelAutoUpdate = new System.Windows.Forms.Label();
            checkBoxAutostart = new System.Windows.Forms.CheckBox();
            pnlSettings.SuspendLayout();
            SuspendLayout();
            // 
            // btnBack
            // 
            btnBack.BackColor = System.Drawing.Color.Transparent;
            btnBack.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnBack.BackgroundImage")));
            btnBack.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            btnBack.FlatAppearance.BorderSize = 0;
            btnBack.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightGray;
            btnBack.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            btnBack.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnBack.Location = new System.Drawing.Point(12, 7);
            btnBack.Name = "btnBack";
            btnBack.Size = new System.Drawing.Size(28, 32);
            btnBack.TabIndex = 20;
            btnBack.UseVisualStyleBackColor = false;
            btnBack.Click += btnBack_Click;
            // 
            // lblAutostart
            // 
            lblAutostart.AutoSize = true;
            lblAutostart.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            lblAutostart.ForeColor = System.Drawing.Color.FromArgb(0, 25, 65);
            lblAutostart.Location = new System.Drawing.Point(46, 65);
            lblAutostart.Name = "lblAutostart";
            lblAutostart.Size = new System.Drawing.Size(77, 20);
            lblAutostart.TabIndex = 1;
            lblAutostart.Text = "Autostart";
            // 
            // lblSettingsTitle
            // 
            lblSettingsTitle.AutoSize = true;
            lblSettingsTitle.Font = new System.Drawing.Font("Segoe UI Symbol", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            lblSettingsTitle.ForeColor = System.Drawing.Color.FromArgb(0, 25, 65);
            lblSettingsTitle.Location = new System.Drawing.Point(46, 9);
            lblSettingsTitle.Name = "lblSettingsTitle";
            lblSettingsTitle.Size = new System.Drawing.Size(139, 25);
            lblSettingsTitle.TabIndex = 0;
            lblSettingsTitle.Text = "Einstellungen";
            // 
            // pnlSettings
            // 
            pnlSettings.Controls.Add(lblUpdateWarningMessage);
            pnlSettings.Controls.Add(btnLegalCompliance);
            pnlSettings.Controls.Add(checkBoxAutoUpdate);
            pnlSettings.Controls.Add(labelAutoUpdate);
            pnlSettings.Controls.Add(checkBoxAutostart);
            pnlSettings.Controls.Add(btnBack);
            pnlSettings.Controls.Add(lblAutostart);
            pnlSettings.Controls.Add(lblSettingsTitle);
            pnlSettings.Location = new System.Drawing.Point(0, 0);
            pnlSettings.Margin = new System.Windows.Forms.Padding(0);
            pnlSettings.Name = "pnlSettings";
            pnlSettings.Size = new System.Drawing.Size(706, 438);
            pnlSettings.TabIndex = 14;
            // 
            // lblUpdateWarningMessage
            // 
            lblUpdateWarningMessage.AutoSize = true;
            lblUpdateWarningMessage.Location = new System.Drawing.Point(46, 128);
            lblUpdateWarningMessage.Name = "lblUpdateWarningMessage";
            lblUpdateWarningMessage.Size = new System.Drawing.Size(478, 15);
            lblUpdateWarningMessage.TabIndex = 25;
            lblUpdateWarningMessage.Text = "Wenn das Auto-Update deaktiviert ist, kann es zu Funktionsbeeinträchtigungen kommen.";
            // 
            // btnLegalCompliance
            // 
            btnLegalCompliance.BackColor = System.Drawing.Color.Transparent;
            btnLegalCompliance.FlatAppearance.BorderSize = 0;
            btnLegalCompliance.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightGray;
            btnLegalCompliance.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            btnLegalCompliance.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnLegalCompliance.Font = new System.Drawing.Font("Segoe UI Symbol", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            btnLegalCompliance.ForeColor = System.Drawing.Color.FromArgb(0, 160, 220);
            btnLegalCompliance.Image = ((System.Drawing.Image)(resources.GetObject("btnLegalCompliance.Image")));
            btnLegalCompliance.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnLegalCompliance.Location = new System.Drawing.Point(146, 90);
            btnLegalCompliance.Margin = new System.Windows.Forms.Padding(4);
            btnLegalCompliance.Name = "btnLegalCompliance";
            btnLegalCompliance.Size = new System.Drawing.Size(180, 34);
            btnLegalCompliance.TabIndex = 24;
            btnLegalCompliance.Text = "Haftungsausschluss";
            btnLegalCompliance.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            btnLegalCompliance.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            btnLegalCompliance.UseVisualStyleBackColor = false;
            btnLegalCompliance.Click += btnLegalCompliance_Click;
            // 
            // checkBoxAutoUpdate
            // 
            checkBoxAutoUpdate.AutoSize = true;
            checkBoxAutoUpdate.Location = new System.Drawing.Point(25, 101);
            checkBoxAutoUpdate.Name = "checkBoxAutoUpdate";
            checkBoxAutoUpdate.Size = new System.Drawing.Size(15, 14);
            checkBoxAutoUpdate.TabIndex = 23;
            checkBoxAutoUpdate.UseVisualStyleBackColor = true;
            checkBoxAutoUpdate.CheckedChanged += checkBoxAutoupdate_CheckedChanged;
            // 
            // labelAutoUpdate
            // 
            labelAutoUpdate.AutoSize = true;
            labelAutoUpdate.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            labelAutoUpdate.ForeColor = System.Drawing.Color.FromArgb(0, 25, 65);
            labelAutoUpdate.Location = new System.Drawing.Point(46, 96);
            labelAutoUpdate.Name = "labelAutoUpdate";
            labelAutoUpdate.Size = new System.Drawing.Size(93, 20);
            labelAutoUpdate.TabIndex = 22;
            labelAutoUpdate.Text = "Autoupdate";
            // 
            // checkBoxAutostart
            // 
            checkBoxAutostart.AutoSize = true;
            checkBoxAutostart.Location = new System.Drawing.Point(25, 69);
            checkBoxAutostart.Name = "checkBoxAutostart";
            checkBoxAutostart.Size = new System.Drawing.Size(15, 14);
            checkBoxAutostart.TabIndex = 21;
            checkBoxAutostart.UseVisualStyleBackColor = true;
            checkBoxAutostart.CheckedChanged += checkBoxAutostart_CheckedChanged;
            // 
            // SettingsControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            Controls.Add(pnlSettings);
            Name = "SettingsControl";
            Size = new System.Drawing.Size(706, 438);
            pnlSettings.ResumeLayout(false);
            pnlSettings.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Label lblAutostart;
        private System.Windows.Forms.Label lblSettingsTitle;
        private System.Windows.Forms.Panel pnlSettings;
        private System.Windows.Forms.CheckBox checkBoxAutostart;
        private System.Windows.Forms.Label labelAutoUpdate;
        /// <summary>
        /// These three controls are internal rather than private, so other code in the same
        /// assembly can reach them.
        /// </summary>
        internal System.Windows.Forms.CheckBox checkBoxAutoUpdate;
        internal System.Windows.Forms.Button btnLegalCompliance;
        internal System.Windows.Forms.Label lblUpdateWarningMessage;

        /// <summary>
        /// The resource strings replace the designer texts of four controls, each passed through
        /// FirstCharToUpper.
        /// </summary>
        private void TranslateTexts()
        {
            lblSettingsTitle.Text = Resources.SettingsTitleLabel.FirstCharToUpper();
            lblAutostart.Text = Resources.SettingsAutostartLabel.FirstCharToUpper();
            btnLegalCompliance.Text = Resources.SettingsButtonLegalCompliance.FirstCharToUpper();
            lblUpdateWarningMessage.Text = Resources.SettingsAutoUpdateWarningText.FirstCharToUpper();
        }
    }
}
