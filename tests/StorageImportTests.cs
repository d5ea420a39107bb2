/*
 * The Database fixture starts one WoodStoreServer on a temporary data file for the whole class.
 * Each test's constructor rewrites that file with _Data and builds fresh services on the temporary
 * folder. FillBoardsRow adds a board import row that carries the database login, which the import
 * manager and the boards repository need. The tests check the built import request, change
 * detection on the data, and the login check of the database configuration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using MiveTra.DigitalFactory.ApiGateway.Client;
using MiveTra.DigitalFactory.FileWatcher.Configuration;
using MiveTra.DigitalFactory.FileWatcher.Configuration.Helpers;
using MiveTra.DigitalFactory.FileWatcher.Model;
using MiveTra.DigitalFactory.FileWatcher.Model.Interfaces;
using MiveTra.DigitalFactory.FileWatcher.Persistence.Repositories;
using MiveTra.DigitalFactory.FileWatcher.UI;
using WoodStoreDb;
using Xunit;

namespace MiveTra.DigitalFactory.FileWatcher.Tests
{
    /// <summary>
    /// The woodStore import as Program joins it, against the database stand-in on a data file of
    /// the tests' own; the Boards row is filled in after the import's parts were created.
    /// </summary>
    public class StorageImportTests : TempFolderTest, IClassFixture<StorageImportTests.Database>
    {
        /// <summary>
        /// Traced through the first test: B1 has stock 5 and grain 1, reported as Lengthwise with
        /// no cost; B2 has stock 0, no grain and cost 2.5. The reservations of 2 and 1 for B1 sum
        /// to one allocation of 3. The reservation for B9, which has no Bestand row, is dropped.
        /// </summary>
        private const string _Data = @"{ 'user': 'ws', 'password': 'secret', 'databases': [ 'lagerdb' ],
            'Bestand': [
                { 'Identnummer': 'B1', 'Material': 'MDF', 'Maserung': 1, 'BestandPhys': 5 },
                { 'Identnummer': 'B2', 'Material': 'OSB', 'Kosten': 2.5, 'BestandPhys': 0 } ],
            'Reservierung': [ { 'Identnummer': 'B1', 'Menge': 2 }, { 'Identnummer': 'B1', 'Menge': 1 }, { 'Identnummer': 'B9', 'Menge': 4 } ] }";

        private readonly Database _Database;
        private readonly ServiceProvider _Services;

        public StorageImportTests(Database database)
        {
            _Database = database;
            // The file is rewritten for every test because the fixture is shared and one test
            // changes the data.
            File.WriteAllText(_Database.DataFile, _Data);
            var settings = new ConfigurationBuilder().SetBasePath(AppDomain.CurrentDomain.BaseDirectory).AddJsonFile("appsettings.json").Build();
            _Services = Program.ConfigureServices(settings, Dir, false).BuildServiceProvider();
        }

        [Fact]
        public void ImportRequestCarriesTheBoardsAllocationsAndStockedInstances()
        {
            var manager = _Services.GetRequiredService<IStorageImportManager>();
            FillBoardsRow();

            // Built only after FillBoardsRow, so the manager reads the row's login when the
            // request is created.
            var request = manager.CreateImportRequest();

            Assert.Equal(UnitSystem.Metric, request.UnitSystem);
            Assert.Equal(new[] { ("B1", 5, "MDF", "Lengthwise", (double?)null), ("B2", 0, "OSB", "", 2.5) },
                request.Materials.Select(m => (m.TypeCode, m.Quantity, m.MaterialCode, m.Grain, m.Cost)));
            Assert.Equal(new[] { ("B1", 3) }, request.Allocations.Select(a => (a.TypeCode, a.Quantity)));
            // Only B1 becomes an instance, since B2 has stock 0. The workstation name joins a
            // fixed prefix with the database name.
            Assert.Equal(new[] { ("B1", 5, "woodStore-lagerdb") }, request.Instances.Select(i => (i.TypeCode, i.Quantity, i.WorkstationName)));
        }

        [Fact]
        public void DataCountsAsChangedAtFirstAndAfterTheDatabaseChanges()
        {
            var repository = _Services.GetRequiredService<IBoardsRepository>();
            FillBoardsRow();

            // The first check always counts as a change and a repeat with the same data does not;
            // raising B1's stock from 5 to 6 in the file counts as one change again.
            Assert.True(repository.CheckDataWasChanged());
            Assert.False(repository.CheckDataWasChanged());
            File.WriteAllText(_Database.DataFile, _Data.Replace("'BestandPhys': 5", "'BestandPhys': 6"));
            Assert.True(repository.CheckDataWasChanged());
            Assert.False(repository.CheckDataWasChanged());
        }

        [Fact]
        public void ConnectionTestPassesTheDatabaseLoginOnly()
        {
            // Built directly rather than through the services, because the login check needs only
            // a logger.
            var configuration = new WoodStoreDatabaseConfiguration(NullLogger<WoodStoreDatabaseConfiguration>.Instance);
            // Builds the connection settings under SQL connection string key names, using the
            // default source name.
            Dictionary<string, object> Login(string password) => new Dictionary<string, object>
            {
                ["Data Source"] = WoodStoreDatabaseConfiguration.DefaultSourceName,
                ["Initial Catalog"] = "lagerdb",
                ["User ID"] = "ws",
                ["Password"] = password
            };

            Assert.True(configuration.TestDatabaseConnection(Login("secret")));
            // Only the password differs from the previous call, so the result depends on the login
            // check and not on whether the database can be reached.
            Assert.False(configuration.TestDatabaseConnection(Login("wrong")));
        }

        private void FillBoardsRow() => _Services.GetRequiredService<IConfigurationManager>().Config.DirectoryTargetConfigs.Add(new DirectoryTargetConfig
        {
            Target = TargetType.MaterialManagerBoards,
            TargetAction = TargetActionType.ImportViaWoodStore,
            StorageImportParameters = new StorageImportParameters { User = "ws", Password = "secret".EncodeTo64(), Database = "lagerdb", UnitSystem = "Metric" }
        });

        public class Database : IDisposable
        {
            /// <summary>
            /// Path.GetTempFileName creates an empty file at once, which each test's constructor
            /// overwrites.
            /// </summary>
            public readonly string DataFile = Path.GetTempFileName();
            private readonly WoodStoreServer _Server;

            public Database()
            {
                _Server = new WoodStoreServer(DataFile);
            }

            public void Dispose()
            {
                // The server is disposed before its data file is deleted.
                _Server.Dispose();
                File.Delete(DataFile);
            }
        }
    }
}
