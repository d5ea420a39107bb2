/*
 * Keeps the materials service in step with the board stock and reservations held in the
 * repository, by sending them as a synchronized inventory import. InitializeStorageImport creates
 * the service client and two timers, runs one full import straight away, then lets a daily timer
 * repeat full imports while a per-minute timer imports only when the repository reports changed
 * data. Each handler stops its own timer while it works and restarts it only if _ImportStopped is
 * still false. StopStorageImport and Dispose set that flag and stop or dispose the timers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using MiveTra.DigitalFactory.ApiGateway.Client;
using MiveTra.DigitalFactory.ApiGateway.Client.Interfaces;
using MiveTra.DigitalFactory.FileWatcher.Logic.Extensions;
using MiveTra.DigitalFactory.FileWatcher.Model;
using MiveTra.DigitalFactory.FileWatcher.Model.Interfaces;
using MiveTra.DigitalFactory.FileWatcher.Persistence.Repositories;
using Microsoft.Extensions.Logging;
using Timer = System.Timers.Timer;

namespace MiveTra.DigitalFactory.FileWatcher.Logic
{
    public class StorageImportManager: IStorageImportManager, IDisposable
    {
        private readonly IBoardsRepository _BoardsRepository;

        private readonly ClientServicesFactory _ClientServicesFactory;
        private readonly IConfigurationManager _ConfigurationManager;
        private readonly ILogger<StorageImportManager> _Logger;
        private Timer? _DailyTimer;

        private Timer? _EveryMinuteTimer;
        /// <summary>
        /// Stays null unless InitializeStorageImport found an ImportViaWoodStore target;
        /// ImportInventoryAsync dereferences it, so it needs that initialization first.
        /// </summary>
        private IMaterialsService? _MaterialsService;
        /// <summary>
        /// Read by both handlers after an import ends, so a run that finishes after a stop or
        /// dispose leaves its timer off.
        /// </summary>
        private bool _ImportStopped;

        public StorageImportManager(
            IConfigurationManager configurationManager,
            ClientServicesFactory clientServicesFactory,
            IBoardsRepository boardsRepository,
            ILogger<StorageImportManager> logger)
        {
            _Logger = logger;
            _ConfigurationManager = configurationManager;
            _BoardsRepository = boardsRepository;
            _ClientServicesFactory = clientServicesFactory;
        }

        public void InitializeStorageImport()
        {
            Config config = _ConfigurationManager.Config;
            // Without an ImportViaWoodStore target, no service or timers are created, so the Stop
            // and Dispose calls must handle null timers.
            if (config.DirectoryTargetConfigs.All(c => c.TargetAction != TargetActionType.ImportViaWoodStore))
            {
                return;
            }

            // Cleared so that calling InitializeStorageImport again after StopStorageImport lets
            // the handlers restart their timers.
            _ImportStopped = false;
            _MaterialsService = _ClientServicesFactory.CreateMaterialsService(config.AccessToken);
            _DailyTimer = new Timer(86400000); // 1 day in ms
            _EveryMinuteTimer = new Timer(60000); // 1 minute in ms
            // Runs the first full import now rather than a day later, before the handler is
            // attached, so it is not run twice. The handler itself starts _DailyTimer once its
            // import finishes, unless the import was stopped.
            StorageImportDailyTimerElapsed(null, null);
            _DailyTimer.Elapsed += StorageImportDailyTimerElapsed;
            _DailyTimer.Enabled = true;
            _EveryMinuteTimer.Elapsed += StorageImportOnChangesTimerElapsed;
            _EveryMinuteTimer.Enabled = true;
        }

        /// <summary>
        /// Reads the config first, so a missing MaterialManagerBoards target throws
        /// InvalidConfigurationException before the repository is queried. Enum.Parse throws
        /// ArgumentException when the configured UnitSystem text names no UnitSystem member.
        /// Instances is a lazy query over the boards list. It keeps only boards with Quantity above
        /// zero. For example, boards with quantities 3 and 0 give two Materials entries but one
        /// instance of quantity 3, named "woodStore-" followed by the configured Database.
        /// </summary>
        public ImportInventoryRequest CreateImportRequest()
        {
            DirectoryTargetConfig storageImportConfig = GetStorageImportConfig();
            IQueryable<Persistence.DbModels.WoodStoreBoard> woodStoreBoards = _BoardsRepository.GetBoards();
            IQueryable<Persistence.DbModels.WoodStoreBoardAllocation> woodStoreBoardsReservations =
                _BoardsRepository.GetBoardsReservations();
            // If the repository returns null, Materials stays null, and so does Instances. A null
            // reservations query leaves Allocations null.
            List<ImportMaterialType>? boards = woodStoreBoards?.ToDtos()?.ToList();
            List<ImportAllocation>? allocations = woodStoreBoardsReservations?.ToDtos()?.ToList();

            return new ImportInventoryRequest
            {
                UnitSystem = (UnitSystem)
                    Enum.Parse(typeof(UnitSystem), storageImportConfig.StorageImportParameters.UnitSystem),
                StorageSystemName = "woodStore",
                InventoryType = InventoryType.Cuttingplan,
                ImportMode = ImportMode.Synchronized,
                Materials = boards,
                Allocations = allocations,
                Instances = boards?.Where(board => board.Quantity > 0).Select(i => new ImportMaterialInstance
                {
                    TypeCode = i.TypeCode,
                    Quantity = i.Quantity,
                    WorkstationName = $"woodStore-{storageImportConfig.StorageImportParameters.Database}"
                })
            };
        }

        public async Task<ImportResult> ImportInventoryAsync(ImportInventoryRequest importInventoryRequest)
        {
            // Exceptions from the service are not caught here; they reach the timer handlers,
            // which log them.
            return await _MaterialsService.ImportInventory(importInventoryRequest);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void StopStorageImport()
        {
            _ImportStopped = true;
            _DailyTimer?.Stop();
            _EveryMinuteTimer?.Stop();
        }

        /// <summary>
        /// The disposing flag is not consulted. Setting _ImportStopped stops a handler that is
        /// still awaiting its import from restarting a timer that is already disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            _ImportStopped = true;
            _DailyTimer?.Dispose();
            _EveryMinuteTimer?.Dispose();
        }

        private async void StorageImportDailyTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            _Logger.LogInformation("StorageImportDailyTimerElapsed: elapsed.");
            // Stopped while the import runs, so a slow import is not started again by the next
            // one-day tick.
            _DailyTimer.Stop();
            try
            {
                ImportInventoryRequest importInventoryRequest = CreateImportRequest();
                _ = await ImportInventoryAsync(importInventoryRequest);
                _Logger.LogInformation("StorageImportDailyTimerElapsed: import finished. Start new timer.");
            }
            catch (Exception ex)
            {
                _Logger.LogCritical(ex, "Exception thrown during daily full import!");
            }
            
            // Restarted whether or not the import failed, unless the import was stopped or
            // disposed meanwhile. The handler is async void, so an uncaught exception here would
            // not reach a caller.
            if (!_ImportStopped) _DailyTimer.Start();
        }

        private async void StorageImportOnChangesTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Stopped first, so a check or import that takes longer than a minute is not
            // overlapped by the next tick. When no change is reported, the timer is only
            // restarted.
            _EveryMinuteTimer.Stop();
            try
            {
                // Exceptions from this check are caught below as well, and the timer still
                // restarts.
                if (_BoardsRepository.CheckDataWasChanged())
                {
                    _Logger.LogInformation("StorageImportOnChangesTimerElapsed: change detected.");
                    ImportInventoryRequest importInventoryRequest = CreateImportRequest();
                    _ = await ImportInventoryAsync(importInventoryRequest);
                    _Logger.LogInformation(
                        "StorageImportOnChangesTimerElapsed: import finished. Start new timer.");
                }
            }
            catch (Exception ex)
            {
                _Logger.LogCritical(ex, "Exception thrown during partial import!");
            }
            
            if (!_ImportStopped) _EveryMinuteTimer.Start();
        }

        /// <summary>
        /// Picks the first target of type MaterialManagerBoards that has StorageImportParameters.
        /// Targets without parameters are skipped. This lookup is separate from the
        /// ImportViaWoodStore check in InitializeStorageImport. When nothing matches, the error is
        /// logged and thrown, and the timer handlers log it again as critical.
        /// </summary>
        private DirectoryTargetConfig GetStorageImportConfig()
        {
            DirectoryTargetConfig storageImportConfig = _ConfigurationManager.Config.DirectoryTargetConfigs
                ?.FirstOrDefault(d => d.Target == TargetType.MaterialManagerBoards && d.StorageImportParameters != null);
            if (storageImportConfig == null)
            {
                const string errorMessage =
                    "The config file does not contain any mention of the MaterialManagerBoards target or the StorageImportParameters object is null.";
                _Logger.LogError(errorMessage);
                throw new InvalidConfigurationException(new InvalidConfigInfo
                {
                    ErrorMessage = errorMessage,
                    Target = TargetType.MaterialManagerBoards
                });
            }

            return storageImportConfig;
        }
    }
}
