/*
 * Watches one configured directory and hands each matching file to a gateway service chosen by the
 * target and action in DirectoryTargetConfig. Each pass of CheckDirectoryForChangesAsync first
 * settles the work already in the Running subfolder. There each data file sits under a GUID name
 * beside a JSON .info file holding its FileImportInfo, and the pass polls import state, sends PPS
 * workplace feedback or reads the stored result, then moves finished files to Completed, or to
 * Failed with an .err file. Only when Running holds no .info file are up to the requested number
 * of new files moved in, uploaded and given their .info file. Results reach the caller as
 * ImportStatusEntry items appended to the list it passes in, errors also go to the notification
 * provider, and the access state, the disabled flag and two stopwatches persist between passes.
 */
using MiveTra.DigitalFactory.ApiGateway.Client;
using MiveTra.DigitalFactory.ApiGateway.Client.Services;
using MiveTra.DigitalFactory.FileWatcher.Model;
using MiveTra.DigitalFactory.FileWatcher.Model.Interfaces;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Res = MiveTra.DigitalFactory.FileWatcher.Resources.Resources;

namespace MiveTra.DigitalFactory.FileWatcher.Logic
{
    /// <summary>
    /// Holds per-directory state between calls to CheckDirectoryForChangesAsync, so the same
    /// instance has to be reused for the directory across passes.
    /// </summary>
    public class DirectoryWatcher : IDirectoryWatcher
    {

        /// <summary>
        /// Zero-based column indices into a comma-separated PPS line: column 0 holds the timestamp
        /// as yyyyMMddHHmmss and column 5 holds the quantity.
        /// </summary>
        private const int timestampColumn = 0;
        private const int quantityColumn = 5;
        /// <summary>
        /// Lines split into more than this many columns are skipped without an error.
        /// </summary>
        private const int ppsInterfaceCells = 100;
        private const int secondsToMilliseconds = 1000;
        /// <summary>
        /// 60 * 1000 = 60000 ms, the wait after a failed folder access probe before the folder is
        /// probed again.
        /// </summary>
        private const int minuteToMilliseconds = 60 * secondsToMilliseconds;
        /// <summary>
        /// 2 * 1000 = 2000 ms between feedback sends while feedback files are pending; otherwise
        /// _FeedbackCacheInterval applies.
        /// </summary>
        private const int feedbackFilesProcessingInterval = 2 * secondsToMilliseconds;
        /// <summary>
        /// Files in Failed whose last access time is older than this many days are deleted when the
        /// watcher is constructed.
        /// </summary>
        private const int daysToKeepErrorFiles = 7;
        /// <summary>
        /// Suffix of the JSON sidecar written beside each data file in Running; with a pattern of
        /// "*.hol" the sidecar search becomes "*.hol.info".
        /// </summary>
        private const string infoExtension = ".info";

        /// <summary>
        /// Steps that would be validated for the target configuration against the execution token.
        /// </summary>
        private readonly ICollection<GatewayActionGroup> _ActionGroupsToValidate = 
            new List<GatewayActionGroup> { GatewayActionGroup.Optimization, GatewayActionGroup.Nesting };

        /// <summary>
        /// Used for ProductionManager ZIP and template imports and for polling their state.
        /// </summary>
        private readonly IProductionImportService _ImportService;
        private readonly IProductionFeedbackService _ProductionService;
        /// <summary>
        /// Serves the IntelliDivide and IntelliDivideNesting imports, their state polling, the
        /// configuration check and the send to ProductionAssist.
        /// </summary>
        private readonly IOptimizationImportService _OptimizationImportService;
        private readonly ICommonServices _CommonService;
        /// <summary>
        /// Holds the full path when the folder was reachable and created at construction, otherwise
        /// the configured path as given.
        /// </summary>
        private readonly string _DirectoryPath;
        /// <summary>
        /// Target-specific file pattern such as "*.zip"; it also prefixes the ".info" search in
        /// Running, so only sidecars of this pattern are seen.
        /// </summary>
        private readonly string _ImportFileExtensionSearchPattern;
        private readonly DirectoryTargetConfig _DirectoryTargetConfig;

        /// <summary>
        /// Re-probed on every pass that is not inside the one-minute back-off.
        /// </summary>
        private bool CanAccessFolder { get; set; }
        /// <summary>
        /// Set by either DisableDirectoryWatcher overload or by CreateDirectories on an access
        /// error; nothing in this class sets it back to false.
        /// </summary>
        private bool _WatcherDisabled = false;
        /// <summary>
        /// Keeps the directory access error entry to one per outage; it is cleared after a pass
        /// that reached the Running folder.
        /// </summary>
        private bool _DirectoryAccessNotified = false;
        private readonly ILogger<DirectoryWatcher> _logger;
        private readonly IWatcherNotificationProvider _NotificationProvider;

        /// <summary>
        /// These three paths are null until CreateDirectories runs, and the methods that move files
        /// rely on them.
        /// </summary>
        private string _RunningDirectoryPath;
        private string _CompletedDirectoryPath;
        private string _FailedDirectoryPath;
        /// <summary>
        /// Measures the time since the last feedback send and throttles
        /// ProcessFeedbackFilesInsideRunningDirectory.
        /// </summary>
        private readonly Stopwatch _Stopwatch;
        /// <summary>
        /// Restarted on each failed access probe, so that the next minute of passes returns at
        /// once.
        /// </summary>
        private readonly Stopwatch _FolderAccessStopwatch;

        /// <summary>
        /// Full paths of files already reported as inaccessible; this class only reads the list,
        /// comparing it case-insensitively, to avoid repeating the entry and notification.
        /// </summary>
        public List<string> FileAccessNotifications { get; } = new List<string>();
        /// <summary>
        /// Milliseconds; for example, 30 seconds given to the constructor become 30000.
        /// </summary>
        private readonly int _FeedbackCacheInterval;

        /// <summary>
        /// Probes the folder first; when it is unreachable, the raw path is kept and both the
        /// directory creation and the cleanup of old failed files are skipped, leaving later passes
        /// to retry access.
        /// </summary>
        public DirectoryWatcher(IWatcherNotificationProvider notificationProvider, IProductionImportService importService, IProductionFeedbackService productionService, IOptimizationImportService optimizationService, ICommonServices commonService, DirectoryTargetConfig directoryTargetConfig, int feedbackCacheIntervalInSeconds, ILogger<DirectoryWatcher> logger)
        {
            _logger = logger;
            _NotificationProvider = notificationProvider;
            _ImportService = importService;
            _ProductionService = productionService;
            _OptimizationImportService = optimizationService;
            _CommonService = commonService;
            _DirectoryTargetConfig = directoryTargetConfig;
            _FeedbackCacheInterval = feedbackCacheIntervalInSeconds * secondsToMilliseconds;

            _ImportFileExtensionSearchPattern = GetImportFileExtensionSearchPattern(directoryTargetConfig);

            var path = directoryTargetConfig.Directory;
            _Stopwatch = new Stopwatch();
            _FolderAccessStopwatch = new Stopwatch();
            // FolderIsAccessible creates and deletes a "temp" subfolder, so this checks write
            // access and not just existence.
            CanAccessFolder = FolderIsAccessible(path);

            if (!CanAccessFolder)
            {
                _DirectoryPath = path;
                return;
            }

            try
            {
                // CreateDirectory also returns an existing directory, and its FullName gives the
                // absolute path used for all later subfolders.
                var directoryInfo = Directory.CreateDirectory(path);
                _DirectoryPath = directoryInfo.FullName;
            }
            catch (UnauthorizedAccessException exception)
            {
                _logger.LogError(exception, "Cannot monitor directory '{path}' due to unauthorized access.", path);
            }


            // Runs once per construction only, and only on the accessible path.
            CleanupOldFiles();
        }

        /// <summary>
        /// Runs one pass: the access check with back-off, then the Running folder, then new files.
        /// Exceptions from validation or file access propagate to the caller and end the pass.
        /// </summary>
        public async Task CheckDirectoryForChangesAsync(List<ImportStatusEntry> importEntries, int nrOfFilesProcessedOnCheck)
        {
            // After a failed probe, passes inside the following minute return without probing. For
            // example, a failure at 0 s makes a pass at 30 s return, while a pass at 61 s probes
            // again.
            if (!CanAccessFolder && _FolderAccessStopwatch.IsRunning
                && _FolderAccessStopwatch.ElapsedMilliseconds < minuteToMilliseconds)
            {
                return;
            }

            CanAccessFolder = FolderIsAccessible(_DirectoryTargetConfig.Directory);

            if (!CanAccessFolder)
            {
                // Only the first failing pass of an outage adds the error entry, while every
                // failing pass restarts the back-off timer.
                if (!_DirectoryAccessNotified)
                {
                    NotifyFolderAccessError(importEntries);
                }
                _FolderAccessStopwatch.Restart();
                return;
            }

            if (_WatcherDisabled)
            {
                return;
            }

            // Recreates Running, Completed and Failed if they were removed and sets their paths
            // before any file is handled.
            CreateDirectories();
            await ProcessFilesInsideRunningDirectory(importEntries);
            // Reached only when processing Running did not throw, so a later outage is reported
            // again.
            _DirectoryAccessNotified = false;

            // Pending .info files block new uploads, so at most one batch is in Running at a time.
            if (HasFilesInRunningFolder())
            {
                return;
            }

            await MoveFilesToRunningDirectoryAndStartAction(importEntries, nrOfFilesProcessedOnCheck);
        }

        /// <summary>
        /// Import sidecars are checked before feedback sidecars; an exception from the first step
        /// skips the second.
        /// </summary>
        private async Task ProcessFilesInsideRunningDirectory(List<ImportStatusEntry> importEntries)
        {
            await ProcessImportFilesInsideRunningDirectory(importEntries);
            await ProcessFeedbackFilesInsideRunningDirectory(importEntries);
        }

        /// <summary>
        /// Reads each sidecar in Running and turns completed states into entries. Which handler
        /// runs depends on whether the target's upload returned a final state at once or has to be
        /// polled.
        /// </summary>
        private async Task ProcessImportFilesInsideRunningDirectory(List<ImportStatusEntry> importEntries)
        {
            var d = new DirectoryInfo(_RunningDirectoryPath);
            var infoFiles = d.GetFiles(_ImportFileExtensionSearchPattern + infoExtension);
            for (var counter = 0; counter < infoFiles.Length; counter++)
            {
                var file = infoFiles[counter];
                try
                {
                    // Only the plain Import action polls the service by correlation id, because
                    // its upload only queued the job.
                    if ((_DirectoryTargetConfig.Target == TargetType.ProductionManager
                         || _DirectoryTargetConfig.Target == TargetType.IntelliDivideNesting
                         || _DirectoryTargetConfig.Target == TargetType.IntelliDivide)
                        && _DirectoryTargetConfig.TargetAction == TargetActionType.Import)
                    {
                        var entry = await HandleImportFilesAsync(file);
                        if (entry != null)
                        {
                            importEntries.Add(entry);
                        }
                    }

                    // Template imports, import-and-start and the send to ProductionAssist store
                    // the service state in the sidecar at upload time, so reading the sidecar
                    // suffices.
                    var isCuttingTemplateImport = (_DirectoryTargetConfig.Target == TargetType.IntelliDivide
                        && (_DirectoryTargetConfig.TargetAction == TargetActionType.OptimizationImportViaTemplate
                            || _DirectoryTargetConfig.TargetAction == TargetActionType.OptimizationImportAndStart));

                    var isNestingTemplateImport = _DirectoryTargetConfig.Target == TargetType.IntelliDivideNesting
                        && (_DirectoryTargetConfig.TargetAction == TargetActionType.OptimizationNestingImportViaTemplate
                            || _DirectoryTargetConfig.TargetAction == TargetActionType.OptimizationNestingImportAndStart);

                    var isSendToProductionAssist = _DirectoryTargetConfig.Target == TargetType.ProductionAssistCutting
                        && _DirectoryTargetConfig.TargetAction == TargetActionType.SendToProductionAssist;

                    if ((_DirectoryTargetConfig.Target == TargetType.ProductionManager && _DirectoryTargetConfig.TargetAction == TargetActionType.ImportViaTemplate)
                        || isCuttingTemplateImport
                        || isSendToProductionAssist
                        || isNestingTemplateImport)
                    {
                        var entry = HandleImportFilesSync(file);
                        if (entry != null)
                        {
                            importEntries.Add(entry);
                        }
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    var importStatusEntry = GetUnauthorizedFileStatusEntry(file);
                    // A status entry and a notification are produced only for paths not already
                    // listed in FileAccessNotifications. The exception is thrown again in every
                    // case, ending this pass.
                    if (!FileAccessNotifications.Any(x => x.Equals(file.FullName, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        importEntries.Add(importStatusEntry);
                        NotifyOnUnauthorizedException(file);
                    }

                    throw new UnauthorizedFileAccessException(file);
                }
            }
        }

        /// <summary>
        /// Sends PPS feedback for ProductionAssist Feedback targets; for any other target the
        /// mapping is empty and the loop does nothing.
        /// </summary>
        private async Task ProcessFeedbackFilesInsideRunningDirectory(List<ImportStatusEntry> importEntries)
        {
            var d = new DirectoryInfo(_RunningDirectoryPath);
            var fileRequestMapping = ConcatFeedbackRequests(d.GetFiles(_ImportFileExtensionSearchPattern + infoExtension));
            // With feedback pending, a send happens at most every 2 s; with none, the throttle
            // uses the cache interval, for example 30000 ms.
            var timeIntervallToSentFeedbackRequest = fileRequestMapping.Values.Any()
                ? feedbackFilesProcessingInterval
                : _FeedbackCacheInterval;

            // The first pass, with the stopwatch not yet running, always proceeds.
            if (_Stopwatch.IsRunning && _Stopwatch.ElapsedMilliseconds < timeIntervallToSentFeedbackRequest)
            {
                return;
            }

            _Stopwatch.Restart();
            // The combined request of a workplace is sent once, with its first readable .info file,
            // and the service result is written into every .info file of that key.
            foreach (var (key, (fileList, request, _)) in fileRequestMapping.Select(p => (p.Key, p.Value)))
            {
                // Reset per workplace key, so each key gets exactly one service call in this pass.
                FeedbackResult feedbackResult = null;
                for (var counter = 0; counter < fileList.Count; counter++)
                {
                    try
                    {
                        var newFeedbackRequest = new FeedbackRequest();
                        if (request.Feedbacks.Any())
                        {
                            foreach (var feedback in request.Feedbacks)
                            {
                                newFeedbackRequest.Feedbacks.Add(feedback);
                            }
                        }

                        var file = fileList[counter];
                        var fileImportInfo = DeserializeFileImportInfo(file);
                        // Only the first file that gets this far triggers the service call; if an
                        // earlier file threw, the exception has already left the method.
                        if (feedbackResult == null)
                        {
                            feedbackResult = await _ProductionService.WorkplaceFeedback(key, newFeedbackRequest);
                            // Replaces the workplace id in the error text with its display name
                            // before the text is stored in each sidecar.
                            feedbackResult.ErrorText = PatchErrorText(feedbackResult.ErrorText, _DirectoryTargetConfig.FeedbackWorkplace);
                        }
                        // Ok becomes Success, while Error, Warning and Failed become Failed; any
                        // other state keeps the status already in the sidecar.
                        if (feedbackResult.State == FeedbackState.Ok)
                        {
                            fileImportInfo.ImportStatus = ImportState.Success;
                        }
                        else if (feedbackResult.State == FeedbackState.Error || feedbackResult.State == FeedbackState.Warning || feedbackResult.State == FeedbackState.Failed)
                        {
                            fileImportInfo.ImportStatus = ImportState.Failed;
                            // Example: ErrorText "E" with feedback details "a" and "b" gives "E a,
                            // b"; with no details only "E" is stored.
                            var feedbackMessages = string.Join(", ", feedbackResult?.Feedbacks?.Select(x => x.ErrorDetails) ?? Enumerable.Empty<string>());
                            fileImportInfo.ErrorDetails = string.IsNullOrEmpty(feedbackMessages) ? feedbackResult.ErrorText : $"{feedbackResult.ErrorText} {feedbackMessages}";
                        }

                        File.WriteAllText(file.FullName, JsonConvert.SerializeObject(fileImportInfo));

                        var deserializedFileImportInfo = DeserializeFileImportInfo(file);
                        deserializedFileImportInfo.ImportStatus = fileImportInfo.ImportStatus;
                        deserializedFileImportInfo.ErrorDetails = fileImportInfo.ErrorDetails;
                        File.WriteAllText(file.FullName, JsonConvert.SerializeObject(deserializedFileImportInfo));

                        // Reads the updated sidecar back, which moves the data file to Completed
                        // or Failed and yields the entry.
                        var entry = HandleImportFilesSync(file);
                        if (entry != null)
                        {
                            importEntries.Add(entry);
                        }
                    }
                    catch (UnauthorizedAccessException)
                    {
                        var file = fileList[counter];
                        var statusEntry = GetUnauthorizedFileStatusEntry(file);
                        if (!FileAccessNotifications.Any(x => x.Equals(file.FullName, StringComparison.CurrentCultureIgnoreCase)))
                        {
                            importEntries.Add(statusEntry);

                            NotifyOnUnauthorizedException(file);
                        }

                        throw new UnauthorizedFileAccessException(fileList[counter]);
                    }
                }
            }
        }

        /// <summary>
        /// Groups every sidecar in Running under the configured feedback workplace id, so there is
        /// at most one key. The data file of each sidecar is parsed and its feedback lines are
        /// appended to the first file's request.
        /// </summary>
        private Dictionary<string, (IList<FileInfo> files, FeedbackRequest request, FeedbackResult result)> ConcatFeedbackRequests(FileInfo[] fileInfos)
        {
            var mappingWorkplaceRequest = new Dictionary<string, (IList<FileInfo> files, FeedbackRequest request, FeedbackResult result)>();
            foreach (var file in fileInfos)
            {
                if (_DirectoryTargetConfig.Target == TargetType.ProductionAssist && _DirectoryTargetConfig.TargetAction == TargetActionType.Feedback)
                {
                    // Removing ".info" gives the data file beside the sidecar, for example
                    // "x.hol.info" becomes "x.hol".
                    var (feedbackRequest, result) = ParsePpsFileAndBuildFeedbackRequest(new FileInfo(file.FullName.Replace(infoExtension, string.Empty)));
                    if (!mappingWorkplaceRequest.ContainsKey(_DirectoryTargetConfig.FeedbackWorkplace.Id))
                    {
                        mappingWorkplaceRequest.Add(_DirectoryTargetConfig.FeedbackWorkplace.Id, (new List<FileInfo> { file }, feedbackRequest, result));
                    }
                    else
                    {
                        // The request held in the map is the one from the first file, and later
                        // files add their feedback lines to it in place.
                        var (files, request, _) = mappingWorkplaceRequest[_DirectoryTargetConfig.FeedbackWorkplace.Id];
                        files.Add(file);
                        foreach (var feedback in feedbackRequest.Feedbacks)
                        {
                            request.Feedbacks.Add(feedback);
                        }
                    }
                }
            }

            return mappingWorkplaceRequest;
        }

        /// <summary>
        /// Unlike HandleImportFilesSync, a JSON error is logged and rethrown rather than turned
        /// into an entry. The result may be null, which HandleImportFilesAsync checks.
        /// </summary>
        private FileImportInfo DeserializeFileImportInfo(FileInfo file)
        {
            FileImportInfo fileImportInfo;
            using (StreamReader reader = new StreamReader(file.FullName))
            {
                var json = reader.ReadToEnd();

                try
                {
                    fileImportInfo = JsonConvert.DeserializeObject<FileImportInfo>(json);
                }
                catch (JsonReaderException ex)
                {
                    _logger.LogError(ex, "Feedback failed. Could not deserialize file {fileName}", file.FullName);
                    throw;
                }
            }

            return fileImportInfo;
        }

        /// <summary>
        /// Polls the import state for a sidecar and returns an entry only when the state changed to
        /// a final one. Processing is written back to the sidecar; Success and Failed move or
        /// remove the files.
        /// </summary>
        private async Task<ImportStatusEntry> HandleImportFilesAsync(FileInfo file)
        {
            var info = DeserializeFileImportInfo(file);

            if (info == null)
            {
                return default;
            }

            try
            {
                ImportDetails importDetails = null;
                // ProductionManager uses the production import service, and both IntelliDivide
                // targets use the optimization service; any other target leaves importDetails null
                // and returns no entry.
                if (_DirectoryTargetConfig.Target == TargetType.ProductionManager)
                {
                    importDetails = await _ImportService.GetImportStateAsync(info.CorrelationId, _DirectoryTargetConfig);
                }
                else if (_DirectoryTargetConfig.Target == TargetType.IntelliDivide
                    || _DirectoryTargetConfig.Target == TargetType.IntelliDivideNesting)
                {
                    importDetails = await _OptimizationImportService.GetImportStateAsync(info.CorrelationId, _DirectoryTargetConfig);
                }

                // An unchanged state produces no entry, so repeated polls of a waiting job stay
                // silent.
                if (importDetails == null || info.ImportStatus == importDetails.State)
                {
                    return default;
                }

                info.ImportStatus = importDetails.State;

                if (importDetails.State == ImportState.Processing)
                {
                    //write modified info file for next validation (when no more files are in the "running" folder)
                    File.WriteAllText(Path.Combine(_RunningDirectoryPath, file.Name), JsonConvert.SerializeObject(info));
                }
                else if (importDetails.State == ImportState.Success)
                {
                    // The sidecar is deleted first, so the file is not polled again even if the
                    // following move fails.
                    file.Delete();
                    // file.FullName is rooted, so Path.Combine returns it unchanged; removing
                    // ".info" yields the data file path in Running.
                    var initialFilePath = Path.Combine(_RunningDirectoryPath, file.FullName.Replace(infoExtension, string.Empty));
                    // In this handler only Move keeps the file; any other after-upload action
                    // deletes it, the reverse default of HandleImportFilesSync.
                    if (_DirectoryTargetConfig.AfterUploadAction == FileActionType.Move)
                    {
                        MoveFileToCompletedDirectoryAndRenameIfAlreadyExists(info, initialFilePath);
                    }
                    else
                    {
                        File.Delete(initialFilePath);
                    }
                    _logger.LogInformation("File import of {file} to {target} was successful", file.Name, _DirectoryTargetConfig.Target.ToString());
                }
                else if (importDetails.State == ImportState.Failed)
                {
                    // The data file in Running has the sidecar's name without ".info", which is
                    // the GUID name CleanUpFailedImport moves.
                    var filename = file.Name.Replace(infoExtension, string.Empty);
                    info.ErrorDetails = importDetails.ErrorText;
                    CleanUpFailedImport(filename, info);
                    _logger.LogError("Import failed. ImportInfo: {@info}", info);
                }

                // Queued and Processing are still pending, so no entry is produced; any other
                // changed state gives an entry.
                if (importDetails.State == ImportState.Processing || importDetails.State == ImportState.Queued)
                {
                    return default;
                }
                else
                {
                    // Failed entries carry the service's error text after the failed label.
                    var state = importDetails.State == ImportState.Success
                        ? Res.ImportEntryImportSucceeded
                        : Res.ImportEntryImportFailed + " - " + info.ErrorDetails;
                    return new ImportStatusEntry
                    {
                        FileName = info.FileName,
                        Target = Targets.GetAll().First(t => t.Type == info.Target).DisplayName,
                        Timestamp = DateTime.Now,
                        State = state
                    };
                }
            }
            catch (HttpRequestException exception)
            {
                _logger.LogError(exception, "Import failed for file (info): {@info}", info);
                file.Delete();
                return new ImportStatusEntry
                {
                    FileName = info.FileName,
                    Target = Targets.GetAll().First(t => t.Type == info.Target).DisplayName,
                    Timestamp = DateTime.Now,
                    State = Res.ImportEntryStateUnknown
                };
            }
        }

        /// <summary>
        /// Reads a sidecar whose state was set at upload time or by the feedback step. An
        /// unreadable, missing or empty sidecar yields a Failed entry without a file name.
        /// </summary>
        internal ImportStatusEntry HandleImportFilesSync(FileInfo file)
        {
            // The default entry is the failed one, returned unchanged on every early exit below.
            var importStatus = new ImportStatusEntry { Timestamp = DateTime.Now, State = Res.ImportEntryImportFailed };

            if (!file.Exists)
            {
                _logger.LogError("Feedback failed. Could not find file {fileName}", file.FullName);
                return importStatus;
            }

            FileImportInfo fileImportInfo;
            using (var reader = new StreamReader(file.FullName))
            {
                var json = reader.ReadToEnd();

                if (string.IsNullOrEmpty(json))
                {
                    _logger.LogError("Feedback failed. File is empty: {fileName}", file.FullName);
                    return importStatus;
                }
                else
                {
                    try
                    {
                        fileImportInfo = JsonConvert.DeserializeObject<FileImportInfo>(json);
                    }
                    catch (JsonReaderException ex)
                    {
                        _logger.LogError(ex, "Feedback failed. Could not deserialize file {fileName}", file.FullName);
                        return importStatus;
                    }
                }
            }

            importStatus.FileName = fileImportInfo.FileName;
            // First throws when no known target matches the stored Target.
            importStatus.Target = Targets.GetAll().First(t => t.Type == fileImportInfo.Target).DisplayName;

            // Ensures the Completed and Failed paths are set even when this is reached without a
            // fresh pass.
            CreateDirectories();

            if (fileImportInfo.ImportStatus == ImportState.Success)
            {
                // The sidecar goes first; the data file is then removed or moved under its
                // original name.
                file.Delete();

                // file.FullName is rooted, so Path.Combine returns it unchanged; removing ".info"
                // gives the data file path.
                var filePathInitial = Path.Combine(_RunningDirectoryPath, file.FullName.Replace(infoExtension, string.Empty));
                // Here only Delete removes the file; any other after-upload action moves it to
                // Completed.
                if (_DirectoryTargetConfig.AfterUploadAction == FileActionType.Delete)
                {
                    File.Delete(filePathInitial);
                }
                else
                {
                    MoveFileToCompletedDirectoryAndRenameIfAlreadyExists(fileImportInfo, filePathInitial);
                }

                // PPS feedback reports the workplace and the ids. Optimization template imports
                // append the returned link.
                if (_DirectoryTargetConfig.TargetAction == TargetActionType.Feedback && fileImportInfo.Ids != null)
                {
                    // Fills the feedback-succeeded text with the workplace name and the ids joined
                    // by ", ".
                    importStatus.State = string.Format(CultureInfo.CurrentCulture, Res.ImportEntryImportFeedbackSucceeded, fileImportInfo.Workplace, string.Join(", ", fileImportInfo?.Ids));
                }
                else if (_DirectoryTargetConfig.TargetAction == TargetActionType.OptimizationImportViaTemplate
                    || _DirectoryTargetConfig.TargetAction == TargetActionType.OptimizationImportAndStart
                    || _DirectoryTargetConfig.TargetAction == TargetActionType.OptimizationNestingImportViaTemplate
                    || _DirectoryTargetConfig.TargetAction == TargetActionType.OptimizationNestingImportAndStart)
                {
                    importStatus.State = Res.ImportEntryImportSucceeded + Environment.NewLine + "Link:" + fileImportInfo.Link;
                }
                else
                {
                    importStatus.State = Res.ImportEntryImportSucceeded;
                }
                return importStatus;
            }

            // Only Failed moves the file to Failed. Any other state leaves the file and the .info
            // file in Running and gives no entry, as the file is still pending.
            if (fileImportInfo.ImportStatus == ImportState.Failed)
            {
                var filename = file.Name.Replace(infoExtension, string.Empty);
                CleanUpFailedImport(filename, fileImportInfo);
                _logger.LogError("Import failed. ImportInfo: {@info}", fileImportInfo);

                if (fileImportInfo.ErrorDetails != null)
                {
                    // Appends the reason in parentheses after the failed label, for example
                    // "<failed label> (reason)".
                    importStatus.State += " (" + fileImportInfo.ErrorDetails + ")";
                }
            }

            return fileImportInfo.ImportStatus == ImportState.Failed ? importStatus : null;
        }

        /// <summary>
        /// Takes at most numberOfFileToProcess matching files from the top level of the watched
        /// folder. Each is validated, renamed into Running, uploaded for its target and described
        /// by a new sidecar. For example, with 5 allowed and 8 present, 5 go now and the rest in a
        /// later pass once Running is empty.
        /// </summary>
        internal async Task MoveFilesToRunningDirectoryAndStartAction(List<ImportStatusEntry> importEntries, int numberOfFileToProcess)
        {
            var d = new DirectoryInfo(_DirectoryPath);
            var files = d.GetFiles(_ImportFileExtensionSearchPattern).Take(numberOfFileToProcess);

            foreach (var file in files)
            {
                // An invalid configuration throws here, before any file is moved, ending this loop
                // and the pass.
                await HandleConfigurationValidation(importEntries, file);

                var originalFileName = string.Empty;
                try
                {
                    // The GUID name keeps the extension and avoids clashes in Running; the
                    // original name is kept in the sidecar.
                    var runningfilepath = Path.Combine(_RunningDirectoryPath, $"{Guid.NewGuid()}{file.Extension}");

                    originalFileName = file.Name;
                    // MoveTo points this FileInfo at the new location, so the later OpenRead, Name
                    // and cleanup refer to the moved file.
                    file.MoveTo(runningfilepath);

                    FileImportInfo importInfo = null;

                    // ZIP import only queues the job; its correlation id is stored for
                    // HandleImportFilesAsync to poll.
                    if (_DirectoryTargetConfig.Target == TargetType.ProductionManager && _DirectoryTargetConfig.TargetAction == TargetActionType.Import)
                    {
                        using (var fs = file.OpenRead())
                        {
                            var correlationId = await _ImportService.ExecuteZipImportAsync(fs, _DirectoryTargetConfig);
                            importInfo = new FileImportInfo()
                            {
                                CorrelationId = correlationId,
                                FileName = originalFileName,
                                Target = _DirectoryTargetConfig.Target,
                                FileDetectedAt = DateTime.Now,
                                ImportStatus = ImportState.Queued
                            };
                        }
                    }
                    else if (_DirectoryTargetConfig.Target == TargetType.ProductionManager && _DirectoryTargetConfig.TargetAction == TargetActionType.ImportViaTemplate)
                    {
                        // Template import returns a job id and a state at once, which
                        // HandleImportFilesSync reads on the next pass.
                        using (var fs = file.OpenRead())
                        {
                            var importFile = new ImportFile { Name = originalFileName, Stream = fs };
                            var status =
                                await _ImportService.ExecuteTemplateImportAsync(importFile, _DirectoryTargetConfig);

                            importInfo = new FileImportInfo()
                            {
                                JobId = status.Id,
                                FileName = originalFileName,
                                Target = _DirectoryTargetConfig.Target,
                                FileDetectedAt = DateTime.Now,
                                ImportStatus = status.State,
                                ErrorDetails = status.ErrorText
                            };
                        }
                    }
                    else if (_DirectoryTargetConfig.Target == TargetType.ProductionAssist && _DirectoryTargetConfig.TargetAction == TargetActionType.Feedback)
                    {
                        // Nothing is sent yet: the file waits in Running as Queued until
                        // ProcessFeedbackFilesInsideRunningDirectory sends its lines.
                        importInfo = new FileImportInfo()
                        {
                            FileName = originalFileName,
                            Target = _DirectoryTargetConfig.Target,
                            FileDetectedAt = DateTime.Now,
                            Workplace = _DirectoryTargetConfig.FeedbackWorkplace.DisplayName,
                            ImportStatus = ImportState.Queued
                        };

                        importEntries.Add(new ImportStatusEntry
                        {
                            FileName = importInfo.FileName,
                            State = Res.ImportEntryImportQueued,
                            Target = Targets.GetAll().First(t => t.Type == importInfo.Target).DisplayName,
                            Timestamp = DateTime.Now
                        });
                    }
                    else if (_DirectoryTargetConfig.Target == TargetType.IntelliDivide
                        || _DirectoryTargetConfig.Target == TargetType.IntelliDivideNesting)
                    {
                        importInfo = await ProcessOptimizationImport(file, originalFileName);
                    }
                    else if (_DirectoryTargetConfig.Target == TargetType.ProductionAssistCutting && 
                        _DirectoryTargetConfig.TargetAction == TargetActionType.SendToProductionAssist)
                    {
                        importInfo = await ProcessProductionAssistCutting(file, originalFileName);
                    }

                    // The sidecar takes the data file's GUID path plus ".info", which is what the
                    // Running scans search for.
                    File.WriteAllText(runningfilepath + infoExtension, JsonConvert.SerializeObject(importInfo));
                }
                catch (IOException)
                {
                    _logger.LogInformation("File '{file}' is in use and therefore cannot be moved.", file.FullName);
                }
                catch (HttpRequestException exception)
                {
                    // A transport error records the original name and the exception message and
                    // moves the data file to Failed with an .err file.
                    var importError = new FileImportInfo()
                    {
                        FileName = originalFileName,
                        Target = _DirectoryTargetConfig.Target,
                        FileDetectedAt = DateTime.Now,
                        ImportStatus = ImportState.Failed,
                        ErrorDetails = exception.Message
                    };

                    _logger.LogError(exception, "Import failed. ImportInfo: {@info}", importError);
                    importEntries.Add(new ImportStatusEntry
                    {
                        FileName = originalFileName,
                        State = Res.ImportEntryImportFailed,
                        Target = Targets.GetAll().First(t => t.Type == importError.Target).DisplayName,
                        Timestamp = DateTime.Now
                    });

                    // file.Name is the GUID name in Running after the move, which
                    // CleanUpFailedImport expects.
                    var filename = file.Name.Replace(infoExtension, string.Empty);
                    CleanUpFailedImport(filename, importError);
                }
            }
        }

        /// <summary>
        /// Validates the configuration before each file; on failure it adds an entry, logs and
        /// throws InvalidConfigurationException with the message plus a hint text.
        /// </summary>
        private async Task HandleConfigurationValidation(ICollection<ImportStatusEntry> importEntries, FileSystemInfo file)
        {
            var (isValid, errorMessage) = await ValidateConfiguration(_DirectoryTargetConfig);

            if (isValid)
            {
                return;
            }

            var importErrorInfo = new ImportStatusEntry
            {
                FileName = file.Name,
                Target = Targets.GetAll().First(t => t.Type == _DirectoryTargetConfig.Target).DisplayName,
                State = errorMessage,
                Timestamp = DateTime.Now
            };

            _logger.LogError(errorMessage);
            importEntries.Add(importErrorInfo);

            throw new InvalidConfigurationException(new InvalidConfigInfo
            {
                Target = _DirectoryTargetConfig.Target,
                ErrorMessage = errorMessage + " " + Res.CheckFileAgentMessage
            });
        }

        /// <summary>
        /// Returns the validity and an error message; a null configuration is invalid.
        /// </summary>
        private async Task<(bool isConfigurationValid, string errorMessage)> ValidateConfiguration(DirectoryTargetConfig targetConfig)
        {
            if (targetConfig == null)
                return (false, Res.InvalidConfigurationMessage);

            // Only the Optimization and Nesting action groups are checked against the token. All
            // other groups pass.
            if (_ActionGroupsToValidate.All(g => g != targetConfig.ActionGroup))
                return (true, null);

            // Check if the execution token contains the action group.
            var isConfigurationValid = true;
            // Stays null when the configuration is valid.
            string errorMessage = null;
            try
            {
                // The action group has to appear in the execution token before the service checks
                // the configuration itself.
                var tokenInfo = await _CommonService.GetTokenInformationAsync();
                if (!tokenInfo.ActionGroups.Any(g => g.ActionGroup == targetConfig.ActionGroup))
                    return (false, Res.TokenInvalidError);
                
                (isConfigurationValid, errorMessage) = await _OptimizationImportService.IsConfigurationValid(targetConfig);
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Exception occurred while trying to read new configuration settings.");
            }

            return (isConfigurationValid, errorMessage);
        }

        /// <summary>
        /// Parses a comma-separated PPS file into one WorkplaceFeedback per valid line. Bad lines
        /// are skipped, and the returned result holds only the last line error or null. A missing
        /// file throws FileNotFoundException.
        /// </summary>
        internal (FeedbackRequest request, FeedbackResult result) ParsePpsFileAndBuildFeedbackRequest(FileInfo file)
        {
            if (!file.Exists)
            {
                throw new FileNotFoundException("Could not find file!", file.FullName);
            }

            var newFeedbackRequest = new FeedbackRequest();
            FeedbackResult result = null;

            using (var reader = file.OpenText())
            {
                // An empty file gives an empty request and a null result.
                if (reader.Peek() <= 0)
                {
                    return (newFeedbackRequest, null);
                }

                while (reader.Peek() >= 0)
                {
                    var line = reader.ReadLine();
                    var columns = line.Split(',');

                    // FeedbackPpsBarcodeIdColumn is one-based; a barcode column of 3 needs at
                    // least 3 columns, otherwise the line is skipped silently.
                    if (columns.Length > ppsInterfaceCells || columns.Length < _DirectoryTargetConfig.FeedbackPpsBarcodeIdColumn)
                    {
                        continue;
                    }

                    // A line needs at least 6 columns to reach quantityColumn 5; shorter lines
                    // record an invalid-quantity result.
                    if (!columns.Any() || columns.Length <= quantityColumn)
                    {
                        result = new FeedbackResult
                        {
                            State = FeedbackState.Error,
                            ErrorText = Res.InvalidQuantityError
                        };

                        _logger.LogError(result.ErrorText);

                        continue;
                    }

                    // The quantity has to parse as a long; the error text names the barcode and
                    // the raw value.
                    if (!long.TryParse(columns[quantityColumn], out var quantity))
                    {
                        result = new FeedbackResult
                        {
                            State = FeedbackState.Error,
                            ErrorText = string.Format(Res.WorkplaceFeedback_InvalidQuantity, columns[_DirectoryTargetConfig.FeedbackPpsBarcodeIdColumn - 1], columns[quantityColumn])
                        };

                        _logger.LogError(result.ErrorText);
                        continue;
                    }

                    // The timestamp has to match yyyyMMddHHmmss exactly, 14 digits, read with the
                    // current culture.
                    if (!DateTimeOffset.TryParseExact(columns[timestampColumn], "yyyyMMddHHmmss", CultureInfo.CurrentCulture, DateTimeStyles.None, out var timestamp))
                    {
                        result = new FeedbackResult
                        {
                            State = FeedbackState.Error,
                            ErrorText = string.Format(Res.WorkplaceFeedback_InvalidTimestamp, columns[_DirectoryTargetConfig.FeedbackPpsBarcodeIdColumn - 1], columns[timestampColumn])
                        };

                        _logger.LogError(result.ErrorText);
                        continue;
                    }

                    // The one-based barcode column becomes a zero-based index, so column 1 reads
                    // columns[0].
                    newFeedbackRequest.Feedbacks.Add(new WorkplaceFeedback
                    {
                        Identification = new FeedbackIdentification
                        {
                            Barcode = columns[_DirectoryTargetConfig.FeedbackPpsBarcodeIdColumn - 1]
                        },
                        Quantity = quantity,
                        Timestamp = timestamp
                    });
                }
            }

            return (newFeedbackRequest, result);
        }

        /// <summary>
        /// Creates or finds the three subfolders and stores their full paths. An access error
        /// disables the watcher, and nothing here re-enables it.
        /// </summary>
        private void CreateDirectories()
        {
            try
            {
                var runningDirectory = Directory.CreateDirectory(Path.Combine(_DirectoryPath, "Running"));
                _RunningDirectoryPath = runningDirectory.FullName;

                var completedDirectory = Directory.CreateDirectory(Path.Combine(_DirectoryPath, "Completed"));
                _CompletedDirectoryPath = completedDirectory.FullName;

                var failedDirectory = Directory.CreateDirectory(Path.Combine(_DirectoryPath, "Failed"));
                _FailedDirectoryPath = failedDirectory.FullName;
            }
            catch (UnauthorizedAccessException exception)
            {
                _logger.LogError(exception, "Cannot monitor directory '{path}' due to unauthorized access.", _DirectoryTargetConfig.Directory);
                _WatcherDisabled = true;
            }
        }

        /// <summary>
        /// Matches workplace.Id as a case-insensitive regular expression and replaces each match
        /// with the display name; null or empty text gives null.
        /// </summary>
        private static string PatchErrorText(string errorText, FeedbackWorkplace workplace)
        {
            if (string.IsNullOrEmpty(errorText)) return null;

            var r = new System.Text.RegularExpressions.Regex(workplace.Id, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return r.Replace(errorText, workplace.DisplayName);
        }

        /// <summary>
        /// Moves the file into Completed under its original name, adding a counter when the name is
        /// taken. For example, "a.csv" taken gives "a(1).csv", and if that is taken as well, "(1)"
        /// becomes "(2)".
        /// </summary>
        private void MoveFileToCompletedDirectoryAndRenameIfAlreadyExists(FileImportInfo info, string sourceFilePath)
        {
            var movedFileInfo = new FileInfo(Path.Combine(_CompletedDirectoryPath, info.FileName));
            var i = 1;

            while (File.Exists(movedFileInfo.FullName))
            {
                movedFileInfo = movedFileInfo.Name.Contains($"({i})")
                    ? new FileInfo(Path.Combine(_CompletedDirectoryPath, movedFileInfo.Name.Replace($"({i})", $"({i += 1})")))
                    : new FileInfo(Path.Combine(_CompletedDirectoryPath, movedFileInfo.Name.Replace(movedFileInfo.Extension, $"({i}){movedFileInfo.Extension}")));
            }

            File.Move(sourceFilePath, movedFileInfo.FullName);
        }

        /// <summary>
        /// Moves the data file from Running into Failed under its original name, replacing an
        /// existing file there even if read-only, and deletes its sidecar. It then writes an .err
        /// JSON file and notifies the provider.
        /// </summary>
        private void CleanUpFailedImport(string fileName, FileImportInfo importErrorInfo)
        {
            var failedPathLocation = Path.Combine(_FailedDirectoryPath, importErrorInfo.FileName);
            try
            {
                if (File.Exists(failedPathLocation))
                {
                    var attributes = File.GetAttributes(failedPathLocation);

                    if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        // Clears only the read-only flag so File.Delete can remove the older
                        // failed copy.
                        attributes = RemoveAttribute(attributes, FileAttributes.ReadOnly);
                        File.SetAttributes(failedPathLocation, attributes | FileAttributes.Normal);
                    }
                }

                File.Delete(failedPathLocation);
                File.Move(Path.Combine(_RunningDirectoryPath, fileName), failedPathLocation);
                File.Delete(Path.Combine(_RunningDirectoryPath, fileName + infoExtension));
            }
            catch (IOException)
            {
                // A file in use is left where it is, but the .err file and the notification still
                // follow.
                _logger.LogInformation("File '{file}' is in use and therefore cannot be moved.", failedPathLocation);
            }

            // For example, an original name "order.zip" gives "order.zip.err" holding the
            // serialized import info.
            File.WriteAllText(Path.Combine(_FailedDirectoryPath, importErrorInfo.FileName + ".err"), JsonConvert.SerializeObject(importErrorInfo));

            if (_NotificationProvider != null)
            {
                _NotificationProvider.SetImportError(importErrorInfo);
            }
        }

        /// <summary>
        /// Maps target and action to the file search pattern; an unsupported combination or a null
        /// configuration gives an empty string.
        /// </summary>
        internal static string GetImportFileExtensionSearchPattern(DirectoryTargetConfig targetConfig)
        {
            if (targetConfig == null)
            {
                return string.Empty;
            }

            if (targetConfig.Target == TargetType.ProductionManager)
            {
                switch (targetConfig.TargetAction)
                {
                    case TargetActionType.Import:
                        return "*.zip";
                    case TargetActionType.ImportViaTemplate:
                        {
                            // A template extension such as "csv" gives "*.csv"; a value with a
                            // dash, such as "csv-xml", gives "*.zip".
                            var ext = targetConfig.ImportTemplate?.FileExtension;
                            if (string.IsNullOrEmpty(ext))
                                return string.Empty;
                            return ext.Split('-').Count() > 1 ? "*.zip" : "*." + ext; /*ZipImport only for mutiple file extensions*/
                        }

                    default:
                        return string.Empty;
                }
            }
            else if (targetConfig.Target == TargetType.ProductionAssist)
            {
                switch (targetConfig.TargetAction)
                {
                    case TargetActionType.Feedback:
                        return "*.hol";
                    default:
                        return string.Empty;
                }
            }
            else if (targetConfig.Target == TargetType.IntelliDivide)
            {
                // Template and import-and-start actions need the template extension; without one
                // the pattern is empty, and other actions take ZIP files.
                var useImportTemplate = targetConfig.TargetAction == TargetActionType.OptimizationImportViaTemplate
                                        || targetConfig.TargetAction == TargetActionType.OptimizationImportAndStart;
                if (useImportTemplate)
                {
                    var ext = targetConfig.ImportTemplate?.FileExtension;
                    if (!string.IsNullOrEmpty(ext))
                        return $"*.{ext}";
                }
                return useImportTemplate ? string.Empty : "*.zip";
            }
            else if (targetConfig.Target == TargetType.ProductionAssistCutting)
            {
                return "*.saw";
            }
            else if (targetConfig.Target == TargetType.IntelliDivideNesting)
            {
                return "*.zip";
            }

            return string.Empty;
        }

        /// <summary>
        /// Stops further processing, reports the folder as inaccessible and adds a
        /// monitoring-stopped entry; the watched path is returned.
        /// </summary>
        public string DisableDirectoryWatcher(IList<ImportStatusEntry> importEntries)
        {
            _WatcherDisabled = true;
            _NotificationProvider.SetNoAccessError(_DirectoryPath);

            importEntries.Add(new ImportStatusEntry
            {
                Timestamp = DateTime.Now,
                State = Res.MonitoringStoppedMessage
            });

            return _DirectoryPath;
        }

        /// <summary>
        /// Stops further processing and passes the configuration error to the notification
        /// provider.
        /// </summary>
        public void DisableDirectoryWatcher(InvalidConfigInfo invalidConfigInfo)
        {
            _WatcherDisabled = true;
            _NotificationProvider.SetImportError(invalidConfigInfo);
        }

        /// <summary>
        /// Counts only sidecars of this watcher's pattern, so stray data files in Running do not
        /// block new uploads; Running is created if it is missing.
        /// </summary>
        private bool HasFilesInRunningFolder()
        {
            var directoryInfo = new DirectoryInfo(Directory.CreateDirectory(Path.Combine(_DirectoryPath, "Running")).FullName);
            var infoFiles = directoryInfo.GetFiles(_ImportFileExtensionSearchPattern + infoExtension);
            return infoFiles.Any();
        }

        /// <summary>
        /// Deletes files in Failed, including .err files, last accessed more than 7 days ago. The
        /// list is built before deleting, and the first error stops the remaining deletions and is
        /// logged.
        /// </summary>
        private void CleanupOldFiles()
        {
            try
            {
                Directory.GetFiles(Directory.CreateDirectory(Path.Combine(_DirectoryPath, "Failed")).FullName)
                    .Select(f => new FileInfo(f))
                    .Where(f => f.LastAccessTime < DateTime.Now.AddDays(-daysToKeepErrorFiles))
                    .ToList()
                    .ForEach(f => f.Delete());
            }
            catch (IOException)
            {
                _logger.LogInformation("Cleanup for old files in failed folder was not succesfull");
            }
            catch (UnauthorizedAccessException)
            {
                _logger.LogInformation("Cleanup for old files in failed folder was not succesfull due to missing file permissions");
            }
        }

        /// <summary>
        /// Clears the given bits, for example ReadOnly | Archive minus ReadOnly gives Archive.
        /// </summary>
        private FileAttributes RemoveAttribute(FileAttributes attributes, FileAttributes attributesToRemove)
        {
            return attributes & ~attributesToRemove;
        }

        /// <summary>
        /// Reports the inaccessible file to the provider as a failed import carrying only its name.
        /// </summary>
        private void NotifyOnUnauthorizedException(FileInfo file)
        {
            if (_NotificationProvider != null)
            {
                var importStatus = new FileImportInfo
                {
                    ImportStatus = ImportState.Failed,
                    FileName = file.Name
                };
                _NotificationProvider.SetNoAccessError(importStatus);
            }
        }

        /// <summary>
        /// Builds the entry shown when a running file cannot be accessed. It falls back to a plain
        /// failed entry when the file cannot be opened or its JSON is empty or unreadable.
        /// </summary>
        private ImportStatusEntry GetUnauthorizedFileStatusEntry(FileInfo file)
        {
            var importStatus = new ImportStatusEntry { Timestamp = DateTime.Now, State = Res.ImportEntryImportFailed };

            FileImportInfo fileImportInfo;
            try
            {
                using (var reader = new StreamReader(file.FullName))
                {
                    var json = reader.ReadToEnd();

                    if (string.IsNullOrEmpty(json))
                    {
                        return importStatus;
                    }
                    else
                    {
                        try
                        {
                            fileImportInfo = JsonConvert.DeserializeObject<FileImportInfo>(json);
                        }
                        catch (JsonReaderException)
                        {
                            return importStatus;
                        }
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                return importStatus;
            }

            // FileName is the sidecar's own name in Running, not the original name stored inside
            // it.
            importStatus.FileName = file.Name;
            // First throws when no known target matches the stored Target.
            importStatus.Target = Targets.GetAll().First(t => t.Type == fileImportInfo.Target).DisplayName;
            importStatus.State = Res.FileUnauthorizedExceptionMessage;

            return importStatus;
        }

        /// <summary>
        /// Probes write access by creating and removing a "temp" subfolder; any exception counts as
        /// inaccessible. Creating it also creates the watched folder when it is missing.
        /// </summary>
        public static bool FolderIsAccessible(string path)
        {
            try
            {
                var newDirectory = Directory.CreateDirectory(Path.Combine(path, "temp"));
                var newPath = newDirectory.FullName;
                Directory.CreateDirectory(path);
                Directory.Delete(newPath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Adds one directory access error entry and marks the outage as reported; Target holds the
        /// enum name, not the display name.
        /// </summary>
        private void NotifyFolderAccessError(List<ImportStatusEntry> importEntries)
        {
            var importerror = new ImportStatusEntry
            {
                Timestamp = DateTime.Now,
                State = Res.DirectoryAccessError,
                FileName = _DirectoryPath,
                Target = _DirectoryTargetConfig.Target.ToString()
            };
            importEntries.Add(importerror);
            _DirectoryAccessNotified = true;
        }

        /// <summary>
        /// For IntelliDivide targets, Import uploads a ZIP and is polled later by correlation id;
        /// every other action uses the template import, which returns the final state and a link at
        /// once.
        /// </summary>
        private async Task<FileImportInfo> ProcessOptimizationImport(FileInfo file, string originalFileName)
        {
            FileImportInfo importInfo;
            if (_DirectoryTargetConfig.TargetAction == TargetActionType.Import)
            {
                using (var fs = file.OpenRead())
                {
                    var correlationId = await _OptimizationImportService.ExecuteZipImportAsync(fs, _DirectoryTargetConfig);
                    importInfo = new FileImportInfo()
                    {
                        CorrelationId = correlationId,
                        FileName = originalFileName,
                        Target = _DirectoryTargetConfig.Target,
                        FileDetectedAt = DateTime.Now,
                        ImportStatus = ImportState.Queued
                    };
                }
            }
            else
            {
                using (var fs = file.OpenRead())
                {
                    var importFile = new ImportFile { Name = originalFileName, Stream = fs };

                    // Only the import-and-start actions ask the service to start the optimization.
                    var withOptimization = _DirectoryTargetConfig.TargetAction == TargetActionType.OptimizationImportAndStart
                           || _DirectoryTargetConfig.TargetAction == TargetActionType.OptimizationNestingImportAndStart;
                    var optimizationImportDetails = await _OptimizationImportService.ExecuteImportViaTemplateAsync(importFile, _DirectoryTargetConfig, withOptimization);

                    importInfo = new FileImportInfo()
                    {
                        JobId = optimizationImportDetails.Id,
                        FileName = originalFileName,
                        Target = _DirectoryTargetConfig.Target,
                        FileDetectedAt = DateTime.Now,
                        ImportStatus = optimizationImportDetails.State,
                        ErrorDetails = optimizationImportDetails.ErrorText,
                        Link = withOptimization ? optimizationImportDetails.Link : optimizationImportDetails.Link + "/edit-job"
                    };
                }
            }

            return importInfo;
        }

        /// <summary>
        /// Sends a cutting file to ProductionAssist and records the returned job id, state, error
        /// text and link for HandleImportFilesSync to read on the next pass.
        /// </summary>
        private async Task<FileImportInfo> ProcessProductionAssistCutting(FileInfo file, string originalFileName)
        {
            FileImportInfo importInfo;

            using (var fs = file.OpenRead())
            {
                var importFile = new ImportFile { Name = originalFileName, Stream = fs };

                var details = await _OptimizationImportService.ExecuteSendToPA(importFile, _DirectoryTargetConfig);

                importInfo = new FileImportInfo()
                {
                    JobId = details.Id,
                    FileName = originalFileName,
                    Target = _DirectoryTargetConfig.Target,
                    FileDetectedAt = DateTime.Now,
                    ImportStatus = details.State,
                    ErrorDetails = details.ErrorText,
                    Link = details.Link
                };
            }

            return importInfo;
        }
    }
}
