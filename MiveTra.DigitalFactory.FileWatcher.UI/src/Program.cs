/*
 * Starts the desktop program and wires its services. Main reads appsettings.json and builds the
 * service provider, and the provider is disposed once the message loop ends. It then runs an
 * update attempt to completion, sets autostart, and only after that prepares WinForms and runs the
 * main form. The factory wires the main presenter to that form before it shows. The database
 * context has no fixed connection string: an interceptor rebuilds the string from the current
 * configuration each time a connection opens.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using MiveTra.DigitalFactory.FileWatcher.Configuration;
using MiveTra.DigitalFactory.FileWatcher.Configuration.Helpers;
using MiveTra.DigitalFactory.FileWatcher.Logic;
using MiveTra.DigitalFactory.FileWatcher.Model;
using MiveTra.DigitalFactory.FileWatcher.Model.Interfaces;
using MiveTra.DigitalFactory.FileWatcher.Persistence;
using MiveTra.DigitalFactory.FileWatcher.Persistence.Repositories;
using MiveTra.DigitalFactory.FileWatcher.Persistence.StoredProcedureRunners;
using MiveTra.DigitalFactory.FileWatcher.UI.Forms;
using MiveTra.DigitalFactory.FileWatcher.UI.Update;

namespace MiveTra.DigitalFactory.FileWatcher.UI
{
    public static class Program
    {
        /// <summary>
        /// The argument "autostart" is the one that AutostartManager registers for the logon.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            // The file is not optional, so startup throws if appsettings.json is missing. It is
            // looked up beside the executable, so a logon start from another working directory
            // still finds it.
            var settings = new ConfigurationBuilder()
                .SetBasePath(AppDomain.CurrentDomain.BaseDirectory)
                .AddJsonFile("appsettings.json")
                .Build();
            var dataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FENTAVAN File Agent");

            // The match is exact and case-sensitive, so only the argument "autostart" marks an
            // autostarted run.
            using (var services = ConfigureServices(settings, dataDirectory, args.Contains("autostart")).BuildServiceProvider())
            {
                // AutoUpdate comes from the user configuration file, while InstallUrl comes from
                // appsettings.json. Reading Config here is the first request for the configuration
                // manager singleton.
                var updateSettings = new UpdateSettings
                {
                    AutoUpdateEnabled = services.GetRequiredService<IConfigurationManager>().Config.AutoUpdate,
                    InstallUrl = settings["InstallUrl"]
                };
                // Wait blocks before any window exists, so no UI appears until the update attempt
                // ends. A fault in the task surfaces as an AggregateException.
                new UpdateManager(services.GetRequiredService<ILogger<UpdateManager>>(), updateSettings).TryUpdate().Wait();
                services.GetRequiredService<AutostartManager>().SetInitialAutostart();

                // Both calls must come before the first window is created;
                // SetCompatibleTextRenderingDefault throws after that, which is why MainForm is
                // built only below.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                var mouseHandler = new GlobalMouseHandler();
                // The filter sees this thread's messages before they are dispatched, and the same
                // handler instance is given to the form.
                Application.AddMessageFilter(mouseHandler);
                var mainForm = new MainForm(mouseHandler);
                services.GetRequiredService<PresenterViewFactory>().CreateMainPresenter(mainForm);
                Application.Run(mainForm);
            }
        }

        /// <summary>
        /// Joins the program's parts; the configuration, the data and the log entries are kept
        /// under dataDirectory.
        /// </summary>
        public static IServiceCollection ConfigureServices(IConfiguration settings, string dataDirectory, bool isAutostarted)
        {
            // Most registrations use factory lambdas, so those objects and their settings are read
            // only on first request. A missing or malformed setting therefore fails at that point,
            // not here.
            var services = new ServiceCollection();
            services.AddLogging(builder => builder.AddConsole());
            // The lambda runs each time this named client is created, and new Uri throws there if
            // EnvironmentBaseUrl is missing or not absolute.
            services.AddHttpClient("ApiGatewayClient", client => client.BaseAddress = new Uri(settings["EnvironmentBaseUrl"]));
            services.AddMemoryCache();
            // The options lambda runs per context instance, and the interceptor then overwrites
            // the string again at every connection open.
            services.AddDbContext<WoodStoreDbContext>((provider, options) =>
                options.UseSqlServer(GetWoodStoreConnectionString(provider.GetRequiredService<IConfigurationManager>().Config))
                    .AddInterceptors(new WoodStoreConnectionInterceptor(provider.GetRequiredService<IConfigurationManager>())));
            services.AddSingleton<IStoredProcedureRunner, StoredProcedureRunner>();
            services.AddSingleton<IBoardsRepository, BoardsRepository>();
            services.AddSingleton<IStorageImportManager, StorageImportManager>();
            services.AddSingleton<IConfigurationManager>(provider =>
                new ConfigurationManager(settings["ConfigFileName"], dataDirectory, provider.GetRequiredService<ILogger<ConfigurationManager>>()));
            // int.Parse throws when DaysToKeepLogEntries is missing or not a whole number, on the
            // first request for the collection.
            services.AddSingleton<IImportEntryCollection>(provider =>
                new ImportEntryCollection(dataDirectory, int.Parse(settings["DaysToKeepLogEntries"]), provider.GetRequiredService<ILogger<ImportEntryCollection>>()));
            services.AddSingleton(provider => new ClientServicesFactory(provider.GetRequiredService<IHttpClientFactory>(), settings["GatewayUsername"]));
            services.AddSingleton<DirectoryWatcherFactory>();
            services.AddSingleton<IDirectoryWatcherManager, DirectoryWatcherManager>();
            services.AddSingleton<IWatcherNotificationProvider, WatcherNotificationProvider>();
            services.AddSingleton<IApplicationLogic, ApplicationLogic>();
            services.AddSingleton<IWoodStoreDatabaseConfiguration, WoodStoreDatabaseConfiguration>();
            // Unlike the other services, this instance is built immediately, while the services
            // are configured.
            services.AddSingleton(new AutostartManager(AppDomain.CurrentDomain.BaseDirectory, settings["EnvironmentKey"], settings["AutostartSubKey"]));
            services.AddSingleton(provider => new PresenterViewFactory(
                provider.GetRequiredService<IConfigurationManager>(),
                provider.GetRequiredService<IApplicationLogic>(),
                provider.GetRequiredService<IWatcherNotificationProvider>(),
                provider.GetRequiredService<AutostartManager>(),
                provider.GetRequiredService<IWoodStoreDatabaseConfiguration>(),
                settings.GetSection("Legal").Get<LegalSettings>(),
                settings["EnvironmentBaseUrl"],
                isAutostarted));
            return services;
        }

        /// <summary>
        /// The materialManager Boards row's database, reached as the row tests it.
        /// </summary>
        private static string GetWoodStoreConnectionString(Config config)
        {
            // Takes the first Boards row that has parameters, so rows without them are skipped.
            // For example, if the first Boards row has null parameters and the second names a
            // database, the second is used. With no such row, an empty parameter set gives an
            // empty catalog and user.
            var parameters = config.DirectoryTargetConfigs
                .FirstOrDefault(c => c.Target == TargetType.MaterialManagerBoards && c.StorageImportParameters != null)
                ?.StorageImportParameters ?? new StorageImportParameters();
            return new SqlConnectionStringBuilder
            {
                DataSource = WoodStoreDatabaseConfiguration.DefaultSourceName,
                InitialCatalog = parameters.Database ?? string.Empty,
                UserID = parameters.User ?? string.Empty,
                Password = parameters.Password.DecodeFrom64()
            }.ConnectionString;
        }

        /// <summary>
        /// Connects with the Boards row as it is when a connection opens, so a row filled in while
        /// the program runs is used without a restart.
        /// </summary>
        private class WoodStoreConnectionInterceptor : DbConnectionInterceptor
        {
            private readonly IConfigurationManager _ConfigurationManager;

            public WoodStoreConnectionInterceptor(IConfigurationManager configurationManager)
            {
                _ConfigurationManager = configurationManager;
            }

            /// <summary>
            /// Runs before every synchronous open while the connection is still closed, which is
            /// when its connection string may be replaced. Returning the result unchanged lets the
            /// open go ahead.
            /// </summary>
            public override InterceptionResult ConnectionOpening(DbConnection connection, ConnectionEventData eventData, InterceptionResult result)
            {
                connection.ConnectionString = GetWoodStoreConnectionString(_ConfigurationManager.Config);
                return result;
            }
        }
    }
}
