/*
 * A folder row of the watcher setup: it shows one stored directory-target configuration and
 * reports every user choice through events, with the chosen value as sender. Choices cascade: the
 * target fills the action list, and the action decides which fields appear and which callbacks
 * fill them. Every refill runs inside ShowConfig, so pre-selecting stored values raises nothing
 * and only real user picks reach subscribers. Target changes also go straight to the configuration
 * manager, and the wood-store fields test a database connection before the start button may be
 * enabled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MiveTra.DigitalFactory.ApiGateway.Client;
using MiveTra.DigitalFactory.FileWatcher.Configuration;
using MiveTra.DigitalFactory.FileWatcher.Configuration.Helpers;
using MiveTra.DigitalFactory.FileWatcher.Model;
using MiveTra.DigitalFactory.FileWatcher.Model.Interfaces;
using MiveTra.DigitalFactory.FileWatcher.UI.Helpers;

namespace MiveTra.DigitalFactory.FileWatcher.UI.Forms
{
    using Resources = MiveTra.DigitalFactory.FileWatcher.Resources.Resources;

    /// <summary>
    /// One folder row: the folder, its target, action and after-upload action, and only the fields
    /// the chosen action needs. Each choice is raised with the chosen value as sender.
    /// </summary>
    public class DirectoryTargetConfigurationControl : UserControl, IDirectoryTargetView
    {
        /// <summary>
        /// Actions that pick a machine and parameters besides a template; each of these also gets
        /// its template list from OptimizationTemplatesCallback.
        /// </summary>
        private static readonly TargetActionType[] _OptimizationTemplateActions =
        {
            TargetActionType.OptimizationImportViaTemplate,
            TargetActionType.OptimizationImportAndStart,
            TargetActionType.OptimizationNestingImportViaTemplate,
            TargetActionType.OptimizationNestingImportAndStart
        };

        private readonly IConfigurationManager _ConfigurationManager;
        /// <summary>
        /// Supplies the server and database lists for the wood-store fields and tests the
        /// connection built from them.
        /// </summary>
        private readonly IWoodStoreDatabaseConfiguration _WoodStoreDatabaseConfiguration;

        /// <summary>
        /// Only its Id is relied on once the manager holds a config with that Id; before then it
        /// stands for the row's config.
        /// </summary>
        private readonly DirectoryTargetConfig _GivenConfig;

        /// <summary>
        /// The row's configuration as the configuration manager keeps it; a row added by the user
        /// is given a new config, and the manager stores its own under the same id.
        /// </summary>
        private DirectoryTargetConfig _Config =>
            _ConfigurationManager.Config.DirectoryTargetConfigs.FirstOrDefault(c => c.Id == _GivenConfig.Id) ?? _GivenConfig;

        /// <summary>
        /// Set while the row shows the stored values, so those pre-selections raise no events.
        /// </summary>
        private bool _IsShowingConfig;

        public DirectoryTargetConfigurationControl(IConfigurationManager configurationManager, DirectoryTargetConfig config, IWoodStoreDatabaseConfiguration woodStoreDatabaseConfiguration)
        {
            _ConfigurationManager = configurationManager;
            _GivenConfig = config;
            _WoodStoreDatabaseConfiguration = woodStoreDatabaseConfiguration;
            // InitializeComponent must run first: ShowActionFields reaches the inputs through the
            // field panels that AddField creates.
            InitializeComponent();

            // With no action chosen yet, none of the action's fields are shown.
            ShowActionFields();
        }

        public event EventHandler OpenSelectDirectoryDialog;
        public event EventHandler RemoveDirectoryTargetView;
        public event EventHandler ValidateDirectory;
        public event EventHandler SelectTarget;
        public event EventHandler SelectTargetAction;
        public event EventHandler SelectAfterUploadAction;
        public event EventHandler SelectFeedbackWorkplace;
        public event EventHandler SelectFeedbackPpsBarcodeIdColumn;
        public event EventHandler SelectImportTemplate;
        public event EventHandler SelectImportMachine;
        public event EventHandler SelectImportParameters;
        public event EventHandler SelectMmImportParameters;

        /// <summary>
        /// Shows what the config holds; targets whose IsValidCallback answers false are left out.
        /// </summary>
        public void InitializeDirectoryTargetConfigurationControl(ICollection<TargetEntry> targetEntries)
        {
            // Target and after-upload lists are filled before ShowTargetActions, which reads the
            // selected target to build the action list.
            ShowConfig(() =>
            {
                txtDirectory.Text = _Config.Directory;
                // A target with no callback is kept, as is one whose callback answers true.
                Fill(cmbTarget, targetEntries?.Where(t => t.IsValidCallback?.Invoke() != false), t => t.Type == _Config.Target);
                Fill(cmbAfterUploadAction, FileActions.Entries, a => a.Type == _Config.AfterUploadAction);
                ShowTargetActions();
            });
        }

        public void ShowDirectoryWarning(string text)
        {
            lblDirectoryWarning.Text = text;
            lblDirectoryWarning.Visible = true;
        }

        public void RemoveDirectoryWarning()
        {
            lblDirectoryWarning.Visible = false;
        }

        public void RemoveControl()
        {
            Parent?.Controls.Remove(this);
        }

        private void ShowConfig(Action show)
        {
            // The flag is a plain bool, not a count, so ShowConfig calls must not nest: an inner
            // call would clear it while the outer one still shows values.
            _IsShowingConfig = true;
            try
            {
                show();
            }
            finally
            {
                _IsShowingConfig = false;
            }
        }

        /// <summary>
        /// Null items (a missing callback or a callback answering null) leave the choice empty.
        /// </summary>
        private static void Fill<T>(ComboBox comboBox, IEnumerable<T> items, Predicate<T> isStored)
        {
            var list = items?.ToArray() ?? new T[0];
            comboBox.Items.Clear();
            comboBox.Items.AddRange(list.Cast<object>().ToArray());
            // FindIndex gives the first match or -1, and -1 leaves the box with no selection; with
            // items A, B, C and B stored, the box shows B at index 1. Setting the index raises
            // SelectedIndexChanged, which is why callers fill inside ShowConfig.
            comboBox.SelectedIndex = Array.FindIndex(list, isStored);
        }

        /// <summary>
        /// A stored choice that is missing or has no Id matches nothing, so an item whose Id is
        /// also null is not pre-selected.
        /// </summary>
        private static bool IsStored(ImportParameter item, ImportParameter stored) => stored?.Id != null && item.Id == stored.Id;

        private void ShowTargetActions()
        {
            // With no target selected, the action list is cleared, and ShowActionFields then hides
            // every action field.
            Fill(cmbTargetAction, (cmbTarget.SelectedItem as TargetEntry)?.Actions, a => a.Type == _Config.TargetAction);
            ShowActionFields();
        }

        private void ShowActionFields()
        {
            // Runs on first show and after each target or action change; it decides visibility and
            // the panel height, and refills only the lists the action uses.
            var action = cmbTargetAction.SelectedItem as TargetActionEntry;
            var type = action?.Type ?? TargetActionType.None;
            var isOptimization = _OptimizationTemplateActions.Contains(type);
            var hasTemplate = isOptimization || type == TargetActionType.ImportViaTemplate || type == TargetActionType.SendToProductionAssist;
            // For the height set below: the target, action and after-upload fields fill the first
            // line; feedback's two fields, or the template with machine and parameters, take a
            // second (92 pixels); the six wood-store fields take two more (138).
            var isStorage = type == TargetActionType.ImportViaWoodStore;

            // Each input sits in its own field panel made by AddField, so hiding the parent hides
            // label and input together.
            cmbWorkplace.Parent.Visible = numBarcodeColumn.Parent.Visible = type == TargetActionType.Feedback;
            cmbTemplate.Parent.Visible = hasTemplate;
            cmbMachine.Parent.Visible = cmbParameters.Parent.Visible = isOptimization;
            foreach (var input in new Control[] { cmbServer, txtAuthentication, txtUser, txtPassword, cmbDatabase, cmbUnitSystem })
            {
                input.Parent.Visible = isStorage;
            }

            // Three fields to a line. The height is set here because Mono sizes a wrapping panel by
            // all of its fields, hidden ones too.
            pnlFields.Height = 46 * (isStorage ? 3 : type == TargetActionType.Feedback || hasTemplate ? 2 : 1);

            if (type == TargetActionType.Feedback)
            {
                // A missing WorkplacesCallback leaves the workplace list empty; the stored
                // workplace is matched by Id only when it has one.
                Fill(cmbWorkplace, action.WorkplacesCallback?.Invoke(), w => _Config.FeedbackWorkplace?.Id != null && w.Id == _Config.FeedbackWorkplace.Id);
                // NumericUpDown rejects values outside its range, so the stored column is clamped
                // to 1..100 first: a stored 0 shows as 1, a stored 150 as 100.
                numBarcodeColumn.Value = Math.Min(Math.Max(_Config.FeedbackPpsBarcodeIdColumn, numBarcodeColumn.Minimum), numBarcodeColumn.Maximum);
            }

            if (hasTemplate)
            {
                // Only ImportViaTemplate uses TemplatesCallback; the optimization actions and
                // SendToProductionAssist ask OptimizationTemplatesCallback with the action type.
                var templates = type == TargetActionType.ImportViaTemplate ? action.TemplatesCallback?.Invoke() : action.OptimizationTemplatesCallback?.Invoke(type);
                Fill(cmbTemplate, templates, t => IsStored(t, _Config.ImportTemplate));
            }

            if (isOptimization)
            {
                Fill(cmbMachine, action.OptimizationMachinesCallback?.Invoke(type), m => IsStored(m, _Config.ImportMachine));
                Fill(cmbParameters, action.OptimizationParametersCallback?.Invoke(type), p => IsStored(p, _Config.ImportParameters));
            }

            if (isStorage)
            {
                // A config with no wood-store parameters yet shows empty fields instead of
                // failing.
                var stored = _Config.StorageImportParameters ?? new StorageImportParameters();
                Fill(cmbServer, _WoodStoreDatabaseConfiguration.GetDbServers, s => s == stored.Server);
                txtAuthentication.Text = stored.Authentication;
                txtUser.Text = stored.User;
                txtPassword.Text = stored.Password.DecodeFrom64();
                Fill(cmbDatabase, _WoodStoreDatabaseConfiguration.GetDatabaseNames(_ConfigurationManager.Config), d => d == stored.Database);
                // The unit system is kept as the name of a UnitSystem member and matched by that
                // name.
                Fill(cmbUnitSystem, Enum.GetNames(typeof(UnitSystem)), u => u == stored.UnitSystem);
            }
        }

        private void Raise(EventHandler handler, object value)
        {
            // A cleared selection gives null and raises nothing; the barcode column is a boxed int
            // and never null.
            if (!_IsShowingConfig && value != null)
            {
                handler?.Invoke(value, EventArgs.Empty);
            }
        }

        private void txtDirectory_Leave(object sender, EventArgs e) => ValidateDirectory?.Invoke(txtDirectory.Text, EventArgs.Empty);

        private void txtDirectory_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Keeps the Enter key from reaching the text box; Enter and a later Leave can each
                // raise ValidateDirectory for the same text.
                e.SuppressKeyPress = true;
                ValidateDirectory?.Invoke(txtDirectory.Text, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The sender is the button, whose Tag holds txtDirectory, so a handler can reach the text
        /// box to fill in.
        /// </summary>
        private void btnSelectDirectory_Click(object sender, EventArgs e) => OpenSelectDirectoryDialog?.Invoke(sender, EventArgs.Empty);

        private void btnRemove_Click(object sender, EventArgs e) => RemoveDirectoryTargetView?.Invoke(this, EventArgs.Empty);

        private void cmbTarget_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Returning on _IsShowingConfig keeps the stored target's pre-selection from being
            // treated as a new choice.
            if (_IsShowingConfig || !(cmbTarget.SelectedItem is TargetEntry target))
            {
                return;
            }

            SelectTarget?.Invoke(target, EventArgs.Empty);
            // The manager is told after the subscribers; _Config is read again afterwards, so the
            // refill below sees what the manager now holds.
            _ConfigurationManager.UpdateActionGroupConfiguration(_Config.Id, target.ActionGroup);
            // Inside ShowConfig, pre-selecting the stored action raises no SelectTargetAction.
            ShowConfig(ShowTargetActions);
        }

        private void cmbTargetAction_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_IsShowingConfig || !(cmbTargetAction.SelectedItem is TargetActionEntry action))
            {
                return;
            }

            SelectTargetAction?.Invoke(action, EventArgs.Empty);
            // Refilling inside ShowConfig keeps the pre-selected template, machine or parameters
            // from being raised as choices.
            ShowConfig(ShowActionFields);
        }

        private void cmbAfterUploadAction_SelectedIndexChanged(object sender, EventArgs e) => Raise(SelectAfterUploadAction, cmbAfterUploadAction.SelectedItem);

        private void cmbWorkplace_SelectedIndexChanged(object sender, EventArgs e) => Raise(SelectFeedbackWorkplace, cmbWorkplace.SelectedItem);

        private void numBarcodeColumn_ValueChanged(object sender, EventArgs e) => Raise(SelectFeedbackPpsBarcodeIdColumn, (int)numBarcodeColumn.Value);

        private void cmbTemplate_SelectedIndexChanged(object sender, EventArgs e) => Raise(SelectImportTemplate, cmbTemplate.SelectedItem);

        private void cmbMachine_SelectedIndexChanged(object sender, EventArgs e) => Raise(SelectImportMachine, cmbMachine.SelectedItem);

        private void cmbParameters_SelectedIndexChanged(object sender, EventArgs e) => Raise(SelectImportParameters, cmbParameters.SelectedItem);

        /// <summary>
        /// The storage combo boxes carry their ControlScope in Tag.
        /// </summary>
        private void cmbStorage_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The cast needs a ControlScope in Tag, so this handler suits only boxes added with
            // one.
            var comboBox = (ComboBox)sender;
            RaiseStorageParameter((ControlScope)comboBox.Tag, comboBox.SelectedItem as string);
        }

        /// <summary>
        /// The storage text boxes carry their ControlScope in Tag; a value is raised when a box
        /// that was typed in is left, so the connection is not tested on each key.
        /// </summary>
        private void txtStorage_Leave(object sender, EventArgs e)
        {
            var textBox = (TextBox)sender;
            if (textBox.Modified)
            {
                // Clearing Modified means that leaving the box again without typing raises
                // nothing.
                textBox.Modified = false;
                RaiseStorageParameter((ControlScope)textBox.Tag, textBox.Text);
            }
        }

        private void RaiseStorageParameter(ControlScope scope, string value)
        {
            if (_IsShowingConfig)
            {
                return;
            }

            // Completeness needs all six fields non-empty; since && stops early, the connection is
            // tested only when they are. For example, an empty password skips the test and leaves
            // the start button disabled.
            var isComplete = new[] { cmbServer.SelectedItem as string, txtAuthentication.Text, txtUser.Text, txtPassword.Text, cmbDatabase.SelectedItem as string, cmbUnitSystem.SelectedItem as string }
                .All(v => !string.IsNullOrEmpty(v));
            // The data source is always DefaultSourceName; the chosen server only counts toward
            // completeness.
            var connectionValues = new Dictionary<string, object>
            {
                ["Data Source"] = WoodStoreDatabaseConfiguration.DefaultSourceName,
                ["Initial Catalog"] = cmbDatabase.SelectedItem,
                ["User ID"] = txtUser.Text,
                ["Password"] = txtPassword.Text
            };
            // Value and Scope tell which field changed; a text box reports its plain text.
            SelectMmImportParameters?.Invoke(new MaterialManagerEventsPayload
            {
                Value = value,
                Scope = scope,
                EnableStartStopButton = isComplete && _WoodStoreDatabaseConfiguration.TestDatabaseConnection(connectionValues)
            }, EventArgs.Empty);
        }

        /// <summary>
        /// Adds a labelled choice of one column's width to the fields panel; hiding the input's
        /// parent hides the whole field.
        /// </summary>
        private void AddField(string name, string text, Control input, object tag = null)
        {
            // At 226 pixels per field, the 678-pixel panel holds three fields to a line, and the
            // 46-pixel height matches the line height used in ShowActionFields.
            var field = new Panel { Name = "pnl" + name, Size = new Size(226, 46), Margin = new Padding(0) };
            field.Controls.Add(new Label
            {
                Name = "lbl" + name,
                AutoSize = true,
                Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point),
                ForeColor = GlobalColor.DarkBluePrimary,
                Location = new Point(0, 0),
                Text = text.FirstCharToUpper()
            });
            input.Name = (input is ComboBox ? "cmb" : input is TextBox ? "txt" : "num") + name;
            input.Location = new Point(0, 19);
            input.Size = new Size(218, 23);
            // Only the wood-store inputs get a ControlScope; the storage handlers read it back
            // from Tag.
            input.Tag = tag;
            if (input is ComboBox comboBox)
            {
                comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            }
            field.Controls.Add(input);
            pnlFields.Controls.Add(field);
        }

        #region Component Designer generated code

        /// <summary>
        /// Inputs are added to their field panels before their events are wired, and
        /// numBarcodeColumn's default of 31 is set before ValueChanged is attached, so building the
        /// row raises nothing.
        /// </summary>
        private void InitializeComponent()
        {
            pnlRow = new FlowLayoutPanel();
            pnlDirectory = new Panel();
            lblDirectory = new Label();
            txtDirectory = new TextBox();
            btnSelectDirectory = new Button();
            btnRemove = new Button();
            lblDirectoryWarning = new Label();
            pnlFields = new FlowLayoutPanel();
            cmbTarget = new ComboBox();
            cmbTargetAction = new ComboBox();
            cmbAfterUploadAction = new ComboBox();
            cmbWorkplace = new ComboBox();
            numBarcodeColumn = new NumericUpDown();
            cmbTemplate = new ComboBox();
            cmbMachine = new ComboBox();
            cmbParameters = new ComboBox();
            cmbServer = new ComboBox();
            txtAuthentication = new TextBox();
            txtUser = new TextBox();
            txtPassword = new TextBox();
            cmbDatabase = new ComboBox();
            cmbUnitSystem = new ComboBox();
            ((System.ComponentModel.ISupportInitialize)numBarcodeColumn).BeginInit();
            pnlRow.SuspendLayout();
            pnlDirectory.SuspendLayout();
            pnlFields.SuspendLayout();
            SuspendLayout();
            // 
            // pnlRow
            // 
            pnlRow.AutoSize = true;
            pnlRow.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            pnlRow.Controls.Add(pnlDirectory);
            pnlRow.Controls.Add(lblDirectoryWarning);
            pnlRow.Controls.Add(pnlFields);
            pnlRow.FlowDirection = FlowDirection.TopDown;
            pnlRow.Location = new Point(0, 0);
            pnlRow.Margin = new Padding(0);
            pnlRow.Name = "pnlRow";
            pnlRow.WrapContents = false;
            // 
            // pnlDirectory
            // 
            pnlDirectory.Controls.Add(lblDirectory);
            pnlDirectory.Controls.Add(txtDirectory);
            pnlDirectory.Controls.Add(btnSelectDirectory);
            pnlDirectory.Controls.Add(btnRemove);
            pnlDirectory.Margin = new Padding(0);
            pnlDirectory.Name = "pnlDirectory";
            pnlDirectory.Size = new Size(678, 46);
            // 
            // lblDirectory
            // 
            lblDirectory.AutoSize = true;
            lblDirectory.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            lblDirectory.ForeColor = GlobalColor.DarkBluePrimary;
            lblDirectory.Location = new Point(0, 0);
            lblDirectory.Name = "lblDirectory";
            lblDirectory.Text = Resources.FolderLabel.FirstCharToUpper();
            // 
            // txtDirectory
            // 
            txtDirectory.Location = new Point(0, 19);
            txtDirectory.Name = "txtDirectory";
            txtDirectory.Size = new Size(598, 23);
            txtDirectory.TabIndex = 0;
            txtDirectory.KeyDown += txtDirectory_KeyDown;
            txtDirectory.Leave += txtDirectory_Leave;
            // 
            // btnSelectDirectory
            // 
            btnSelectDirectory.BackColor = GlobalColor.GrayNotPrimary;
            btnSelectDirectory.FlatAppearance.BorderSize = 0;
            btnSelectDirectory.FlatAppearance.MouseDownBackColor = GlobalColor.GrayClick;
            btnSelectDirectory.FlatAppearance.MouseOverBackColor = GlobalColor.GrayHover;
            btnSelectDirectory.FlatStyle = FlatStyle.Flat;
            btnSelectDirectory.ForeColor = GlobalColor.DarkBluePrimary;
            btnSelectDirectory.Location = new Point(604, 18);
            btnSelectDirectory.Name = "btnSelectDirectory";
            btnSelectDirectory.Size = new Size(34, 25);
            btnSelectDirectory.TabIndex = 1;
            btnSelectDirectory.Tag = txtDirectory;
            btnSelectDirectory.Text = "...";
            btnSelectDirectory.UseVisualStyleBackColor = false;
            btnSelectDirectory.Click += btnSelectDirectory_Click;
            // 
            // btnRemove
            // 
            btnRemove.BackColor = GlobalColor.GrayNotPrimary;
            btnRemove.FlatAppearance.BorderSize = 0;
            btnRemove.FlatAppearance.MouseDownBackColor = GlobalColor.GrayClick;
            btnRemove.FlatAppearance.MouseOverBackColor = GlobalColor.GrayHover;
            btnRemove.FlatStyle = FlatStyle.Flat;
            btnRemove.ForeColor = GlobalColor.DarkBluePrimary;
            btnRemove.Location = new Point(644, 18);
            btnRemove.Name = "btnRemove";
            btnRemove.Size = new Size(34, 25);
            btnRemove.TabIndex = 2;
            btnRemove.Text = "X";
            btnRemove.UseVisualStyleBackColor = false;
            btnRemove.Click += btnRemove_Click;
            // 
            // lblDirectoryWarning
            // 
            lblDirectoryWarning.AutoSize = true;
            lblDirectoryWarning.ForeColor = GlobalColor.LightBluePrimary;
            lblDirectoryWarning.Margin = new Padding(0, 0, 0, 4);
            lblDirectoryWarning.Name = "lblDirectoryWarning";
            lblDirectoryWarning.Visible = false;
            // 
            // pnlFields
            // 
            pnlFields.Margin = new Padding(0);
            pnlFields.Name = "pnlFields";
            pnlFields.Size = new Size(678, 46);
            AddField("Target", Resources.TargetLabel, cmbTarget);
            AddField("TargetAction", Resources.ActionLabel, cmbTargetAction);
            AddField("AfterUploadAction", Resources.AfterUploadLabel, cmbAfterUploadAction);
            AddField("Workplace", Resources.WorkplaceLabel, cmbWorkplace);
            AddField("BarcodeColumn", Resources.BarcodeColumnLabel, numBarcodeColumn);
            AddField("Template", Resources.TemplateLabel, cmbTemplate);
            AddField("Machine", Resources.MachineLabel, cmbMachine);
            AddField("Parameters", Resources.ParametersLabel, cmbParameters);
            AddField("Server", Resources.ServerLabel, cmbServer, ControlScope.Server);
            AddField("Authentication", Resources.AuthenticationLabel, txtAuthentication, ControlScope.Authentication);
            AddField("User", Resources.UserLabel, txtUser, ControlScope.User);
            AddField("Password", Resources.PasswordLabel, txtPassword, ControlScope.Password);
            AddField("Database", Resources.DatabaseLabel, cmbDatabase, ControlScope.Database);
            AddField("UnitSystem", Resources.UnitSystemLabel, cmbUnitSystem, ControlScope.UnitSystem);
            // 
            // choices
            // 
            cmbTarget.DisplayMember = "DisplayName";
            cmbTarget.SelectedIndexChanged += cmbTarget_SelectedIndexChanged;
            cmbTargetAction.DisplayMember = "DisplayName";
            cmbTargetAction.SelectedIndexChanged += cmbTargetAction_SelectedIndexChanged;
            cmbAfterUploadAction.DisplayMember = "DisplayName";
            cmbAfterUploadAction.SelectedIndexChanged += cmbAfterUploadAction_SelectedIndexChanged;
            cmbWorkplace.DisplayMember = "DisplayName";
            cmbWorkplace.SelectedIndexChanged += cmbWorkplace_SelectedIndexChanged;
            numBarcodeColumn.Maximum = 100;
            numBarcodeColumn.Minimum = 1;
            numBarcodeColumn.Value = 31;
            numBarcodeColumn.ValueChanged += numBarcodeColumn_ValueChanged;
            cmbTemplate.DisplayMember = "Name";
            cmbTemplate.SelectedIndexChanged += cmbTemplate_SelectedIndexChanged;
            cmbMachine.DisplayMember = "Name";
            cmbMachine.SelectedIndexChanged += cmbMachine_SelectedIndexChanged;
            cmbParameters.DisplayMember = "Name";
            cmbParameters.SelectedIndexChanged += cmbParameters_SelectedIndexChanged;
            cmbServer.SelectedIndexChanged += cmbStorage_SelectedIndexChanged;
            txtAuthentication.Leave += txtStorage_Leave;
            txtUser.Leave += txtStorage_Leave;
            txtPassword.Leave += txtStorage_Leave;
            txtPassword.UseSystemPasswordChar = true;
            cmbDatabase.SelectedIndexChanged += cmbStorage_SelectedIndexChanged;
            cmbUnitSystem.SelectedIndexChanged += cmbStorage_SelectedIndexChanged;
            // 
            // DirectoryTargetConfigurationControl
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(pnlRow);
            Margin = new Padding(0, 0, 0, 12);
            Name = "DirectoryTargetConfigurationControl";
            ((System.ComponentModel.ISupportInitialize)numBarcodeColumn).EndInit();
            pnlFields.ResumeLayout(false);
            pnlDirectory.ResumeLayout(false);
            pnlDirectory.PerformLayout();
            pnlRow.ResumeLayout(false);
            pnlRow.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private FlowLayoutPanel pnlRow;
        private Panel pnlDirectory;
        private Label lblDirectory;
        private TextBox txtDirectory;
        private Button btnSelectDirectory;
        private Button btnRemove;
        private Label lblDirectoryWarning;
        private FlowLayoutPanel pnlFields;
        private ComboBox cmbTarget;
        private ComboBox cmbTargetAction;
        private ComboBox cmbAfterUploadAction;
        private ComboBox cmbWorkplace;
        private NumericUpDown numBarcodeColumn;
        private ComboBox cmbTemplate;
        private ComboBox cmbMachine;
        private ComboBox cmbParameters;
        private ComboBox cmbServer;
        private TextBox txtAuthentication;
        private TextBox txtUser;
        private TextBox txtPassword;
        private ComboBox cmbDatabase;
        private ComboBox cmbUnitSystem;
    }
}
