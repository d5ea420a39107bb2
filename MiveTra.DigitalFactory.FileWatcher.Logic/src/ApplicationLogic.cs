/*
 * Checks an API gateway token, turns its action groups into import targets, fetches workplaces,
 * templates, machines and parameters from the gateway, and opens fixed help and legal links in the
 * browser. Each remote call gets a new service from ClientServicesFactory for the token passed in,
 * so no token or HTTP client is kept between calls. Most remote helpers catch
 * HttpRequestException, log it and return null or false, so callers cannot tell an HTTP failure
 * from an empty result. Watcher, storage import and log cleanup calls are passed straight to the
 * injected managers and collection.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using MiveTra.DigitalFactory.ApiGateway.Client;
using MiveTra.DigitalFactory.FileWatcher.Model;
using MiveTra.DigitalFactory.FileWatcher.Model.Interfaces;
using MiveTra.DigitalFactory.FileWatcher.Persistence;
using MiveTra.DigitalFactory.Redirect.Client;

namespace MiveTra.DigitalFactory.FileWatcher.Logic
{
    public class ApplicationLogic : IApplicationLogic
    {
        private readonly ILogger<ApplicationLogic> _logger;
        private readonly IDirectoryWatcherManager _DirectoryWatcherManager;
        private readonly IImportEntryCollection _ImportEntryCollection;
        private readonly IStorageImportManager _StorageImportManager;
        /// <summary>
        /// Redirect targets are read once in the constructor; the Show and Visit methods only hand
        /// these strings to OpenBrowser.
        /// </summary>
        private readonly string ImprintLink;
        private readonly string DataProtectionStatementLink;
        private readonly string LegalInfoLink;
        private readonly string DocsLink;
        private readonly string DraberoLink;
        private readonly string LegalComplianceLink;


        /// <summary>
        /// Creates a new authenticated service for every remote call below; this class holds no
        /// gateway client of its own.
        /// </summary>
        private readonly ClientServicesFactory _ClientServicesFactory;

        public ApplicationLogic(IDirectoryWatcherManager directoryWatcherManager, IImportEntryCollection importEntryCollection, IStorageImportManager storageImportManager, ClientServicesFactory clientServicesFactory, ILogger<ApplicationLogic> logger)
        {
            _logger = logger;
            _DirectoryWatcherManager = directoryWatcherManager;
            _ImportEntryCollection = importEntryCollection;
            _StorageImportManager = storageImportManager;
            _ClientServicesFactory = clientServicesFactory;
            // These redirect client instances are used only to read their link properties and are
            // not kept after the constructor.
            Redirect.Client.common redirectsCommon = new Redirect.Client.common();
            Redirect.Client.productionmanager redirectsProductionManager = new Redirect.Client.productionmanager();
            ImprintLink = redirectsCommon.imprint;
            DataProtectionStatementLink = redirectsCommon.policy;
            LegalInfoLink = redirectsProductionManager.productionmanager_app_legal_Info;
            DocsLink = redirectsCommon.file_watcher;
            DraberoLink = redirectsCommon.drabero_start;
            LegalComplianceLink = redirectsCommon.file_watcher_legal;
        }

        /// <summary>
        /// Returns (true, targets) only when the token lookup succeeds. Any exception is logged and
        /// gives (false, default), so callers must check IsValid before they touch Targets.
        /// </summary>
        public async Task<(bool IsValid, ICollection<TargetEntry> Targets)> ValidateTokenAsync(string token)
        {
            try
            {
                // Any exception from the token lookup, HTTP or not, goes to the catch below and
                // yields (false, default).
                var tokenInfo = await GetTokenInformation(token).ConfigureAwait(false);

                // Each delegate stays null unless the token carries the matching action group, so
                // GetTargetsFromActionGroups gets null for every feature the token does not
                // unlock.
                Func<IEnumerable<FeedbackWorkplace>> GetWorkplacesAction = null;
                Func<IEnumerable<ImportTemplate>>? GetProductionTemplatesAction = null;
                Func<TargetActionType, IEnumerable<ImportTemplate>>? GetOptimizationTemplatesAction = null;
                Func<TargetActionType, IEnumerable<ImportParameter>>? GetOptimizationMachinesAction = null;
                Func<TargetActionType, IEnumerable<ImportParameter>>? GetOptimizationParametersAction = null;
                Func<bool>? IsProductionAssistInstalledAction = null;

                if (tokenInfo.ActionGroups.Any(a => a.ActionGroup == GatewayActionGroup.ProductionFeedback))
                {
                    // The delegate captures the token and blocks on Task.Run(...).Result. Task.Run
                    // starts the async call on the thread pool, so the blocking wait does not
                    // depend on the caller's synchronization context. Nothing is fetched until the
                    // delegate is invoked.
                    GetWorkplacesAction = () => Task.Run(() => GetWorkplacesAsync(token)).Result;
                }

                if (tokenInfo.ActionGroups.Any(a => a.ActionGroup == GatewayActionGroup.IndustryDigitalization))
                {
                    GetProductionTemplatesAction = () => Task.Run(() => GetTemplatesAsync(token)).Result;
                }

                if (tokenInfo.ActionGroups.Any(a => a.ActionGroup == GatewayActionGroup.Optimization))
                {
                    GetOptimizationTemplatesAction = targetActionType => Task.Run(() => GetOptimizationTemplatesAsync(token, targetActionType)).Result;
                    // The optimization group ignores the action type for machines and parameters,
                    // so the default None applies and they are filtered to CuttingIKP.
                    GetOptimizationMachinesAction = targetActionType => Task.Run(() => GetOptimizationMachinesAsync(token)).Result;
                    GetOptimizationParametersAction = targetActionType => Task.Run(() => GetOptimizationParametersAsync(token)).Result;

                    // True only if at least one optimization machine is flagged as production
                    // assist. An HTTP failure also gives false.
                    IsProductionAssistInstalledAction = () => Task.Run(() => IsProductionAssistValidAsync(token)).Result;
                }

                // This is checked after Optimization. When a token has both groups, these
                // assignments replace the optimization delegates with ones that pass the action
                // type through.
                if (tokenInfo.ActionGroups.Any(a => a.ActionGroup == GatewayActionGroup.Nesting))
                {
                    GetOptimizationTemplatesAction = targetActionType => Task.Run(() => GetOptimizationTemplatesAsync(token, targetActionType)).Result;
                    GetOptimizationMachinesAction = targetActionType => Task.Run(() => GetOptimizationMachinesAsync(token, targetActionType)).Result;
                    GetOptimizationParametersAction = targetActionType => Task.Run(() => GetOptimizationParametersAsync(token, targetActionType)).Result;
                }

                var targets = Model.Targets.GetTargetsFromActionGroups(tokenInfo.ActionGroups,
                    GetWorkplacesAction,
                    GetProductionTemplatesAction,
                    GetOptimizationTemplatesAction,
                    GetOptimizationMachinesAction,
                    GetOptimizationParametersAction,
                    IsProductionAssistInstalledAction);
                return (true, targets);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Validating token failed");
                // With default! the collection is null, so Targets is null whenever IsValid is
                // false.
                return (false, default!);
            }
        }

        /// <summary>
        /// Only HttpRequestException is caught here. Other failures from the token lookup reach the
        /// caller, and an HTTP error gives a null name.
        /// </summary>
        public async Task<string> GetCustomerAsync(string token)
        {
            try
            {
                var info = await GetTokenInformation(token).ConfigureAwait(false);

                return info.SubscriptionName;
            }
            catch (HttpRequestException e)
            {
                _logger.LogError(e, "Cannot get subscription name");
                return null!;
            }
        }

        private async Task<IEnumerable<FeedbackWorkplace>?> GetWorkplacesAsync(string token)
        {
            try
            {
                // Each call builds a new service, with its own HttpClient, for this token.
                var service = _ClientServicesFactory.CreateProductionFeedbackService(token);

                return await service.GetFeedbackWorkplaces();
            }
            catch (HttpRequestException e)
            {
                _logger.LogError(e, "Cannot get feedback workplaces");
                // Returns null, not an empty list, to signal the failure.
                return null;
            }
        }

        internal async Task<IEnumerable<ImportTemplate>?> GetTemplatesAsync(string token)
        {
            try
            {
                var service = _ClientServicesFactory.CreateProductionImportService(token);

                return await service.GetImportTemplates();
            }
            catch (HttpRequestException e)
            {
                _logger.LogError(e, "Cannot get import templates");
                return null;
            }
        }

        internal async Task<bool> IsProductionAssistValidAsync(string token)
        {
            try
            {
                var service = _ClientServicesFactory.CreateOptimizationImportService(token);

                return (await service.GetImportMachines()).Any(p => p.IsProductionAssist);
            }
            catch (HttpRequestException e)
            {
                _logger.LogError(e, "Cannot get import machines to validate");
                return false;
            }
        }

        private async Task<GatewayTokenInformation> GetTokenInformation(string token)
        {
            // There is no catch here, so each caller's own handlers decide what a failed lookup
            // returns.
            return await _ClientServicesFactory.CreateCommonServices(token).GetTokenInformationAsync().ConfigureAwait(false);
        }

        public void VisitDraberoWebsite()
        {
            OpenBrowser(DraberoLink);
        }

        private void OpenBrowser(string url)
        {
            // With UseShellExecute the URL goes to the operating system's default handler instead
            // of being started as an executable.
            var psi = new ProcessStartInfo
            {
                UseShellExecute = true,
                FileName = url
            };
            try
            {
                // On platforms other than Unix a Win32Exception is not caught and reaches the
                // caller.
                Process.Start(psi);
            }
            catch (System.ComponentModel.Win32Exception) when (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                // Mono's shell execute finds xdg-open but does not run it; run it as .NET Core does.
                Process.Start("xdg-open", "\"" + url + "\"");
            }
        }

        public void InitializeDirectoryWatchers()
        {
            // Forwarded as is; the injected manager owns the watchers' lifetime and state.
            _DirectoryWatcherManager.InitializeDirectoryWatchers();
        }

        public void StopDirectoryWatchers()
        {
            _DirectoryWatcherManager.StopDirectoryWatchers();
        }

        /// <summary>
        /// Returns (isValid, isMonitored). An existing, readable directory gives (true, true). An
        /// existing directory with denied access gives (true, false). Null or empty gives (true,
        /// true), so an unset directory passes. Any other missing path gives (false, false).
        /// </summary>
        public (bool isValid, bool isMonitored) ValidateDirectoryConfiguration(string directory)
        {
            if (Directory.Exists(directory))
            {
                try
                {
                    var directoryInfo = new DirectoryInfo(directory);
                    // Reading the access control list serves as a permission probe; its result is
                    // discarded.
                    directoryInfo.GetAccessControl();
                }
                catch (UnauthorizedAccessException e)
                {
                    _logger.LogInformation(e, "Cannot monitor directory '{path}' due to unauthorized access.", directory);
                    return (true, false);
                }
                catch (PlatformNotSupportedException)
                {
                }
                // A PlatformNotSupportedException from the probe is ignored, so on platforms
                // without ACL support any existing directory counts as monitored.
                return (true, true);
            }

            // Directory.Exists returns false for null and empty strings, so both reach this check.
            if (string.IsNullOrEmpty(directory)) { return (true, true); }

            return (false, false);
        }

        public IImportEntryCollection ImportEntryCollection => _ImportEntryCollection;

        public void RemoveOldLogEntries()
        {
            // The collection's RemoveOldData decides what counts as old.
            _ImportEntryCollection.RemoveOldData();
        }

        public void ShowImprint()
        {
            OpenBrowser(ImprintLink);
        }

        public void ShowDataProtectionStatement()
        {
            OpenBrowser(DataProtectionStatementLink);
        }

        public void ShowLegalInfo()
        {
            OpenBrowser(LegalInfoLink);
        }

        public void ShowDocs()
        {
            OpenBrowser(DocsLink);
        }

        public void ShowLegalCompliance()
        {
            OpenBrowser(LegalComplianceLink);
        }

        public void InitializeStorageImport()
        {
            _StorageImportManager.InitializeStorageImport();
        }

        public void StopStorageImport()
        {
            _StorageImportManager.StopStorageImport();
        }

        internal async Task<IEnumerable<ImportTemplate>?> GetOptimizationTemplatesAsync(string token, TargetActionType targetActionType = TargetActionType.None)
        {
            try
            {
                var service = _ClientServicesFactory.CreateOptimizationImportService(token);

                // The server is first asked for Cutting or Nesting templates, and the extension
                // filter below narrows that list. For example, SendToProductionAssist requests
                // Cutting templates and then keeps only those whose extension is 'saw' in any
                // letter case.
                var templates = await service.GetImportTemplates(GetTemplateTypeByTargetAction(targetActionType));

                // The default filter applies to cutting and None and does an exact,
                // case-sensitive match against the cutting extensions.
                Func<ImportTemplate, bool> templateTypeFilter = t => _SupportedCuttingImportExtensions.Any(t.FileExtension.Equals);
                switch (targetActionType)
                {
                    case TargetActionType.SendToProductionAssist:
                        // productionAssist Cutting will only support SAW imports
                        templateTypeFilter = t => t.FileExtension.Equals("saw", StringComparison.OrdinalIgnoreCase);
                        break;
                    case TargetActionType.OptimizationNestingImportViaTemplate:
                    case TargetActionType.OptimizationNestingImportAndStart:
                        // Contains makes this a case-sensitive substring test. An extension passes
                        // if it contains 'mpr' or 'mprx', so both 'mpr' and 'mprx' pass.
                        templateTypeFilter = t => _SupportedNestingImportExtensions.Any(t.FileExtension.Contains);
                        break;
                }

                // Where is deferred, so the filter runs when the caller enumerates the result,
                // after this method and its try block have returned.
                return templates.Where(templateTypeFilter);
            }
            catch (HttpRequestException e)
            {
                _logger.LogError(e, "Cannot get import optimization templates");
                return null;
            }
        }

        /// <summary>
        /// Only the two nesting actions map to Nesting. Every other value, including None and
        /// SendToProductionAssist, maps to Cutting.
        /// </summary>
        internal static ApiGateway.Client.Optimization.ImportTemplateType GetTemplateTypeByTargetAction(TargetActionType targetActionType)
        {
            switch (targetActionType)
            {
                case TargetActionType.OptimizationNestingImportViaTemplate:
                case TargetActionType.OptimizationNestingImportAndStart:
                    return ApiGateway.Client.Optimization.ImportTemplateType.Nesting;
                default:
                    return ApiGateway.Client.Optimization.ImportTemplateType.Cutting;
            }
        }

        internal async Task<IEnumerable<ImportParameterMachine>?> GetOptimizationMachinesAsync(string token, TargetActionType targetActionType = TargetActionType.None)
        {
            try
            {
                var service = _ClientServicesFactory.CreateOptimizationImportService(token);

                var importData = await service.GetImportMachines();

                // Machines get the same import-type filter as parameters: CuttingIKP unless the
                // action is one of the two nesting actions.
                return FilterImportParameters(importData, targetActionType);
            }
            catch (HttpRequestException e)
            {
                _logger.LogError(e, "Cannot get import machines");
                return null;
            }
        }

        internal async Task<IEnumerable<ImportParameter>?> GetOptimizationParametersAsync(string token, TargetActionType targetActionType = TargetActionType.None)
        {
            try
            {
                var service = _ClientServicesFactory.CreateOptimizationImportService(token);

                var importData = await service.GetImportParameters();

                return FilterImportParameters(importData, targetActionType);
            }
            catch (HttpRequestException e)
            {
                _logger.LogError(e, "Cannot get import optimization parameters");
                return null;
            }
        }

        /// <summary>
        /// This is generic so machines and parameters share one filter. Like Where, it only filters
        /// when the result is enumerated.
        /// </summary>
        private static IEnumerable<T>? FilterImportParameters<T>(IEnumerable<T>? importData, TargetActionType targetActionType = TargetActionType.None) where T : ImportParameter
        {
            // The default keeps CuttingIKP entries for None, SendToProductionAssist and every
            // other non-nesting action. Only the two nesting actions switch the filter to
            // NestingIKP.
            Func<T, bool> importTypefilter = p => p.ImportType == ApiGateway.Client.OptimizationImportType.CuttingIKP;
            switch (targetActionType)
            {
                case TargetActionType.OptimizationNestingImportViaTemplate:
                case TargetActionType.OptimizationNestingImportAndStart:
                    importTypefilter = p => p.ImportType == ApiGateway.Client.OptimizationImportType.NestingIKP;
                    break;
            }

            return importData.Where(importTypefilter);
        }

        /// <summary>
        /// Both lists are lowercase and have no leading dot. Cutting extensions are compared with
        /// exact, case-sensitive Equals, and nesting extensions with Contains.
        /// </summary>
        private static readonly string[] _SupportedCuttingImportExtensions = new[] { "csv", "xls", "xlsx", "saw", "ptx", "pnx" };
        private static readonly string[] _SupportedNestingImportExtensions = new[] { "mpr", "mprx" };
    }
}
