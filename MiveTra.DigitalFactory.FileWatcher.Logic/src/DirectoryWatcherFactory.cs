/*
 * Builds a DirectoryWatcher for one configured target directory. It combines the notification
 * provider and logger fixed at construction with the import, feedback, optimization and common
 * services given on each call. Create only produces watchers for five target types; anything else
 * yields null.
 */
using MiveTra.DigitalFactory.FileWatcher.Model;
using MiveTra.DigitalFactory.FileWatcher.Model.Interfaces;
using MiveTra.DigitalFactory.ApiGateway.Client.Services;
using Microsoft.Extensions.Logging;

namespace MiveTra.DigitalFactory.FileWatcher.Logic
{
    public class DirectoryWatcherFactory
    {
        private ILogger<DirectoryWatcher> _logger;
        private IWatcherNotificationProvider _NotificationProvider;

        public DirectoryWatcherFactory(IWatcherNotificationProvider notificationProvider, ILogger<DirectoryWatcher> logger)
        {
            this._logger = logger;
            this._NotificationProvider = notificationProvider;
        }

        public IDirectoryWatcher Create(IProductionImportService importService, IProductionFeedbackService productionService, IOptimizationImportService optimizationService, ICommonServices commonService, DirectoryTargetConfig directoryTargetConfig, int configFeedbackCacheIntervalInSeconds)
        {
            if (directoryTargetConfig != null)
            {
                // Only these five TargetType values get a watcher, and all of them get the same
                // DirectoryWatcher class, so this check only filters.
                if (directoryTargetConfig.Target == TargetType.ProductionManager
                    || directoryTargetConfig.Target == TargetType.IntelliDivide
                    || directoryTargetConfig.Target == TargetType.ProductionAssistCutting
                    || directoryTargetConfig.Target == TargetType.IntelliDivideNesting
                    || directoryTargetConfig.Target == TargetType.ProductionAssist)
                    return new DirectoryWatcher(this._NotificationProvider, importService, productionService, optimizationService,
                            commonService, directoryTargetConfig, configFeedbackCacheIntervalInSeconds, this._logger);
            }

            // Reached for a null config or any other target, so callers must check the result for
            // null.
            return null;
        }
    }
}
