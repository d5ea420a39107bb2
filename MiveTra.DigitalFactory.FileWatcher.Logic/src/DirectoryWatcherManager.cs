/*
 * Scans a set of configured directories on a timer and passes the import status entries it finds
 * to a shared collection. InitializeDirectoryWatchers builds one watcher per directory target from
 * the current configuration and starts a five second timer. Each timer pass stops the timer, asks
 * every active watcher in turn to check its directory, and starts the timer again when the pass
 * ends. StopDirectoryWatchers and Dispose set a shared flag that ends a running pass after the
 * current watcher and keeps the timer from starting again.
 */
using MiveTra.DigitalFactory.ApiGateway.Client.Services;
using MiveTra.DigitalFactory.FileWatcher.Model;
using MiveTra.DigitalFactory.FileWatcher.Model.Interfaces;
using MiveTra.DigitalFactory.FileWatcher.Resources;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Timers;

namespace MiveTra.DigitalFactory.FileWatcher.Logic
{
    public class DirectoryWatcherManager : IDirectoryWatcherManager, IDisposable
    {
        ILogger<DirectoryWatcherManager> _logger;
        private IConfigurationManager _ConfigurationManager;
        private readonly IImportEntryCollection _ImportEntryCollection;
        private DirectoryWatcherFactory _DirectoryWatcherFactory;
        private ClientServicesFactory _ClientServicesFactory;
        /// <summary>
        /// Rebuilt by InitializeDirectoryWatchers, cleared by StopDirectoryWatchers, and read in
        /// order by each timer pass.
        /// </summary>
        private IList<IDirectoryWatcher> _ActiveDirectoryWatchers = new List<IDirectoryWatcher>();
        private Timer _Timer;
        /// <summary>
        /// Set by StopDirectoryWatchers and Dispose. It is checked after each watcher and before
        /// the timer is restarted.
        /// </summary>
        private bool _monitoringStopped;

        public DirectoryWatcherManager(IConfigurationManager configurationManager, IImportEntryCollection importEntryCollection, DirectoryWatcherFactory directoryWatcherFactory, ClientServicesFactory clientServicesFactory, ILogger<DirectoryWatcherManager> logger)
        {
            _logger = logger;
            _ConfigurationManager = configurationManager;
            _ImportEntryCollection = importEntryCollection;
            _DirectoryWatcherFactory = directoryWatcherFactory;
            _ClientServicesFactory = clientServicesFactory;
        }

        public void InitializeDirectoryWatchers()
        {
            // Clearing the flag lets a manager that was stopped be initialised and started again.
            _monitoringStopped = false;
            _ActiveDirectoryWatchers.Clear();
            var config = _ConfigurationManager.Config;
            // All watchers share one set of client services, each built from the configured access
            // token.
            IProductionImportService productionImportService = _ClientServicesFactory.CreateProductionImportService(config.AccessToken);
            IProductionFeedbackService productionFeedbackService = _ClientServicesFactory.CreateProductionFeedbackService(config.AccessToken);
            IOptimizationImportService optimizationImportService = _ClientServicesFactory.CreateOptimizationImportService(config.AccessToken);
            ICommonServices commonServices = _ClientServicesFactory.CreateCommonServices(config.AccessToken);
            foreach (var directoryTargetConfig in config.DirectoryTargetConfigs)
            {
                IDirectoryWatcher directoryWatcher = _DirectoryWatcherFactory.Create(productionImportService, productionFeedbackService, optimizationImportService, commonServices, directoryTargetConfig, config.FeedbackCacheIntervalInSeconds);
                // The factory may return null for a target, and such targets are left out.
                if (directoryWatcher != null)
                {
                    _ActiveDirectoryWatchers.Add(directoryWatcher);
                }
            }
            // The previous timer is disposed so that initialising again does not leave a second
            // timer firing.
            _Timer?.Dispose();
            _Timer = new Timer(5 * 1000);
            // Running one pass right away means the first check does not wait for the first five
            // second interval.
            DirectoryWatcherManager_Timer_Elapsed(null, null);
            _Timer.Elapsed += DirectoryWatcherManager_Timer_Elapsed;
            _Timer.Enabled = true;
        }

        private async void DirectoryWatcherManager_Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping the timer first keeps passes from overlapping. Because the timer is started
            // again only at the end of a pass, the five seconds count from when a pass finishes.
            _Timer.Stop();
            // All watchers in a pass add to this one list, and it is handed to the collection in a
            // single AddRange.
            var importEntries = new List<ImportStatusEntry>();
            foreach (var directoryWatcher in _ActiveDirectoryWatchers)
            {
                try
                {
                    await directoryWatcher.CheckDirectoryForChangesAsync(importEntries, 1);
                }
                catch (Exception ex)
                {
                    // When a single file cannot be accessed, the error is logged and the path is
                    // recorded on the watcher. The watcher stays active, and the loop moves on to
                    // the next one.
                    if (ex is UnauthorizedFileAccessException unauthorizedFileAccessEx)
                    {
                        var messageText = Resources.Resources.FileNameCouldNotBeImportedMessage + Resources.Resources.FileUnauthorizedExceptionMessage;
                        _logger.LogError(ex, messageText, unauthorizedFileAccessEx.File.FullName);
                        directoryWatcher.FileAccessNotifications.Add(unauthorizedFileAccessEx.File.FullName);
                        continue;
                    }
                    else if (ex is InvalidConfigurationException invalidConfigurationEx)
                    {
                        // The watcher is disabled with the invalid configuration details, and the
                        // loop over the remaining watchers ends.
                        directoryWatcher.DisableDirectoryWatcher(invalidConfigurationEx.InvalidConfigInfo);
                        break;
                    }
                    // For any other exception, the watcher is disabled, given the entries
                    // collected so far, and returns the directory path used in the log message.
                    var invalidDirectoryPath = directoryWatcher.DisableDirectoryWatcher(importEntries);
                    if (ex is UnauthorizedAccessException || ex is IOException)
                    {
                        _logger.LogError(ex, "Monitoring stopped. Access to directory '{path}' suddenly terminated.", invalidDirectoryPath);
                        return;
                    }
                    // Exceptions that are neither access nor IO errors are logged as critical, and
                    // the loop continues with the next watcher.
                    _logger.LogCritical(ex, "Monitoring stopped. Exception during monitoring directory '{path}' occured!", invalidDirectoryPath);
                }
                if (_monitoringStopped) break;
            }
            if (importEntries.Count > 0)
            {
                _ImportEntryCollection.AddRange(importEntries);
            }
            // A stop during the pass keeps the timer stopped.
            if (!_monitoringStopped) _Timer.Start();
        }

        public void StopDirectoryWatchers()
        {
            _monitoringStopped = true;
            // A pass that is already running sees the flag after its current watcher and does not
            // start the timer again.
            _Timer.Stop();
            _ActiveDirectoryWatchers.Clear();
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Setting the flag first keeps a running pass from starting the disposed timer.
            _monitoringStopped = true;
            if (_Timer != null)
            {
                _Timer.Dispose();
            }
        }
    }
}
