/*
 * Handles one directory-to-target configuration entry, identified by the id given at construction,
 * for its view. The constructor subscribes a handler to every view event. Each handler writes the
 * chosen value into the configuration manager under that id and then asks the main presenter to
 * refresh the overall status. Directory input, whether typed or picked in a folder dialog, goes
 * through ValidateDirectory. That method checks the path with the application logic, shows or
 * clears a warning, and stores either the path or null. Removing the entry deletes its
 * configuration, its control and then refreshes the status.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using MiveTra.DigitalFactory.ApiGateway.Client;
using MiveTra.DigitalFactory.FileWatcher.Model;
using MiveTra.DigitalFactory.FileWatcher.Model.Interfaces;
using MiveTra.DigitalFactory.FileWatcher.Resources;

namespace MiveTra.DigitalFactory.FileWatcher.UI.Presenter
{
    public class DirectoryTargetPresenter : IDirectoryTargetPresenter
    {
        internal readonly IDirectoryTargetView _View;
        /// <summary>
        /// Key of this entry in the configuration manager; every update made here is stored under
        /// it.
        /// </summary>
        private readonly string _configurationId;
        private IMainPresenter _MainPresenter;
        private IConfigurationManager _ConfigurationManager;
        private readonly IApplicationLogic _ApplicationLogic;

        public DirectoryTargetPresenter(string id, IDirectoryTargetView view, IMainPresenter mainPresenter, IConfigurationManager configurationManager, IApplicationLogic applicationLogic)
        {
            _configurationId = id;
            _View = view;
            _MainPresenter = mainPresenter;
            _ConfigurationManager = configurationManager;
            _ApplicationLogic = applicationLogic;

            _View.OpenSelectDirectoryDialog += OpenSelectDirectoryDialog;
            _View.RemoveDirectoryTargetView += RemoveDirectoryTargetView;
            _View.SelectTarget += SelectTarget;
            _View.ValidateDirectory += ValidateDirectoryInput;
            _View.SelectAfterUploadAction += SelectAfterUploadAction;
            _View.SelectTargetAction += SelectTargetAction;
            _View.SelectFeedbackWorkplace += SelectFeedbackWorkplace;
            _View.SelectImportTemplate += SelectImportTemplate;
            _View.SelectFeedbackPpsBarcodeIdColumn += SelectFeedbackPpsBarcodeIdColumn;
            _View.SelectImportMachine += SelectImportMachine;
            _View.SelectImportParameters += SelectImportParameters;
            _View.SelectMmImportParameters += SelectMmImportParameters;
        }

        public void InitializeViewValues(ICollection<TargetEntry> targetEntries)
        {
            _View.InitializeDirectoryTargetConfigurationControl(targetEntries);
        }

        /// <summary>
        /// The configuration is removed before the status refresh, so the refreshed status no
        /// longer counts this entry.
        /// </summary>
        private void RemoveDirectoryTargetView(object sender, EventArgs e)
        {
            _MainPresenter.RemoveDirectoryTargetConfig(_configurationId);
            _View.RemoveControl();
            _MainPresenter.UpdateStatus();
        }

        private void ValidateDirectoryInput(object sender, EventArgs e)
        {
            // Typed text is trimmed before validation, so " C:\Data " is checked and stored as
            // "C:\Data".
            if (sender is string directory)
                ValidateDirectory(directory.Trim());
        }

        private void SelectAfterUploadAction(object sender, EventArgs e)
        {
            // Handlers using "is" skip both the update and the status refresh when the sender has
            // another type.
            if (sender is FileActionEntry type)
            {
                _ConfigurationManager.UpdateAfterUploadActionConfiguration(_configurationId, type.Type);
                _MainPresenter.UpdateStatus();
            }
        }

        private void SelectTargetAction(object sender, EventArgs e)
        {
            if (sender is TargetActionEntry type)
            {
                _ConfigurationManager.UpdateTargetActionConfiguration(_configurationId, type.Type);
                _MainPresenter.UpdateStatus();
            }
        }

        private void SelectFeedbackWorkplace(object sender, EventArgs e)
        {
            // Unlike the pattern-matched handlers, a sender of another type still reaches the
            // configuration manager, here as null, and the status is refreshed anyway.
            _ConfigurationManager.UpdateFeedbackWorkplaceConfiguration(_configurationId, sender as FeedbackWorkplace);
            _MainPresenter.UpdateStatus();
        }

        private void SelectImportTemplate(object sender, EventArgs e)
        {
            _ConfigurationManager.UpdateImportTemplateConfiguration(_configurationId, sender as ImportTemplate);
            _MainPresenter.UpdateStatus();
        }

        private void SelectFeedbackPpsBarcodeIdColumn(object sender, EventArgs e)
        {
            if (sender is int value)
            {
                _ConfigurationManager.UpdateFeedbackPpsBarcodeIdColumnConfiguration(_configurationId, value);
                _MainPresenter.UpdateStatus();
            }
        }

        private void SelectImportMachine(object sender, EventArgs e)
        {
            _ConfigurationManager.UpdateImportMachineConfiguration(_configurationId, sender as ImportParameterMachine);
            _MainPresenter.UpdateStatus();
        }

        private void SelectImportParameters(object sender, EventArgs e)
        {
            _ConfigurationManager.UpdateImportParametersConfiguration(_configurationId, sender as ImportParameter);
            _MainPresenter.UpdateStatus();
        }

        private void SelectMmImportParameters(object sender, EventArgs e)
        {
            // Besides storing the payload, this handler also lets the payload decide whether the
            // main start/stop button is enabled.
            if (sender is MaterialManagerEventsPayload payload)
            {
                _ConfigurationManager.UpdateMaterialManagerImportParameter(_configurationId, payload);
                _MainPresenter.UpdateStatus();
                _MainPresenter.SetStartStopButtonState(payload.EnableStartStopButton);
            }
        }

        private void OpenSelectDirectoryDialog(object sender, EventArgs e)
        {
            // The dialog is created before the sender checks, and the using declaration disposes
            // it on every early return.
            using var folderBrowserDialog = new FolderBrowserDialog();

            if (!(sender is Button button))
            {
                return;
            }

            // The button's Tag carries the text box whose path it edits; without one, nothing
            // happens.
            if (!(button.Tag is TextBox txtBox))
            {
                return;
            }

            if (!string.IsNullOrEmpty(txtBox.Text))
            {
                // A non-empty text that is not an existing directory starts the dialog in My
                // Documents instead. An empty text leaves the dialog's own default.
                var beginning = Directory.Exists(txtBox.Text) ? Path.GetFullPath(txtBox.Text) : Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                // Trimming and re-adding the separator ensures exactly one trailing separator:
                // "C:\Data\" and "C:\Data" both become "C:\Data\".
                folderBrowserDialog.SelectedPath = beginning.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            }

            if (folderBrowserDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // The picked path is validated and stored before it is written into the text box. A
            // cancelled dialog changes neither the configuration nor the box.
            var directory = folderBrowserDialog.SelectedPath;
            ValidateDirectory(directory);
            txtBox.Text = directory;
        }

        /// <summary>
        /// Stores a path only when it exists and is accessible. Empty input clears the warning, and
        /// every other case stores null, so the configuration never keeps a path that failed the
        /// check. For example, a missing folder shows the not-found warning and sets the directory
        /// to null.
        /// </summary>
        private void ValidateDirectory(string directory)
        {
            if (string.IsNullOrEmpty(directory))
            {
                _View.RemoveDirectoryWarning();
                _ConfigurationManager.UpdateDirectoryConfiguration(_configurationId, null);
            }
            else
            {
                (bool exists, bool accessible) = _ApplicationLogic.ValidateDirectoryConfiguration(directory);
                if (!exists)
                {
                    _View.ShowDirectoryWarning(Resources.Resources.DirectoryNotFoundWarning);
                    _ConfigurationManager.UpdateDirectoryConfiguration(_configurationId, null);
                }
                else if (!accessible)
                {
                    _View.ShowDirectoryWarning(Resources.Resources.DirectoryNotAccessibleWarning);
                    _ConfigurationManager.UpdateDirectoryConfiguration(_configurationId, null);
                }
                else
                {
                    _View.RemoveDirectoryWarning();
                    _ConfigurationManager.UpdateDirectoryConfiguration(_configurationId, directory);
                }
            }

            // Runs after every branch, so the status reflects the directory just stored or
            // cleared.
            _MainPresenter.UpdateStatus();
        }

        private void SelectTarget(object sender, EventArgs e)
        {
            if (sender is TargetEntry type)
            {
                // Only the Type of the selected entry is stored, not the entry itself.
                _ConfigurationManager.UpdateTargetConfiguration(_configurationId, type.Type);
                _MainPresenter.UpdateStatus();
            }
        }
    }
}
