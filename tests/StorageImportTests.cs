using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging.Abstractions;
using MiveTra.DigitalFactory.ApiGateway.Client;
using MiveTra.DigitalFactory.FileWatcher.Configuration;
using MiveTra.DigitalFactory.FileWatcher.Logic;
using MiveTra.DigitalFactory.FileWatcher.Model;
using MiveTra.DigitalFactory.FileWatcher.Persistence;
using MiveTra.DigitalFactory.FileWatcher.Persistence.DbModels;
using MiveTra.DigitalFactory.FileWatcher.Persistence.Repositories;
using MiveTra.DigitalFactory.FileWatcher.Persistence.StoredProcedureRunners;
using Xunit;

namespace MiveTra.DigitalFactory.FileWatcher.Tests
{
    /// <summary>The woodStore import's logic, with the SQL Server functions replaced by a test double.</summary>
    public class StorageImportTests : TempFolderTest
    {
        private readonly WoodStore _Store = new WoodStore();

        [Fact]
        public void ImportRequestCarriesTheBoardsAllocationsAndStockedInstances()
        {
            _Store.Boards.Add(new WoodStoreBoard { BoardCode = "B1", MaterialCode = "MDF", PhysicalInventory = 5 });
            _Store.Boards.Add(new WoodStoreBoard { BoardCode = "B2", MaterialCode = "OSB", PhysicalInventory = 0 });
            _Store.Reservations.Add(new WoodStoreBoardAllocation { BoardCode = "B1", Quantity = 2 });
            var configuration = new ConfigurationManager("config.xml", Dir, NullLogger<ConfigurationManager>.Instance);
            configuration.Config.DirectoryTargetConfigs.Add(new DirectoryTargetConfig
            {
                Target = TargetType.MaterialManagerBoards,
                TargetAction = TargetActionType.ImportViaWoodStore,
                StorageImportParameters = new StorageImportParameters { UnitSystem = "Metric", Database = "lagerdb" }
            });
            var manager = new StorageImportManager(configuration, Gateway.Factory(),
                new BoardsRepository(_Store, new MemoryCache(new MemoryCacheOptions())), NullLogger<StorageImportManager>.Instance);

            var request = manager.CreateImportRequest();

            Assert.Equal(UnitSystem.Metric, request.UnitSystem);
            Assert.Equal(new[] { ("B1", 5, "MDF"), ("B2", 0, "OSB") }, request.Materials.Select(m => (m.TypeCode, m.Quantity, m.MaterialCode)));
            Assert.Equal(new[] { ("B1", 2) }, request.Allocations.Select(a => (a.TypeCode, a.Quantity)));
            Assert.Equal(new[] { ("B1", 5, "woodStore-lagerdb") }, request.Instances.Select(i => (i.TypeCode, i.Quantity, i.WorkstationName)));
        }

        [Fact]
        public void DataCountsAsChangedAtFirstAndAfterAChecksumChanges()
        {
            var repository = new BoardsRepository(_Store, new MemoryCache(new MemoryCacheOptions()));
            _Store.InventoryChecksums.Add(new WoodStoreChecksum { Checksum = 17 });
            _Store.ReservationChecksums.Add(new WoodStoreChecksum { Checksum = 4 });

            Assert.True(repository.CheckDataWasChanged());
            Assert.False(repository.CheckDataWasChanged());
            _Store.ReservationChecksums[0].Checksum = 5;
            Assert.True(repository.CheckDataWasChanged());
            Assert.False(repository.CheckDataWasChanged());
        }

        private class WoodStore : IStoredProcedureRunner
        {
            public readonly List<WoodStoreBoard> Boards = new List<WoodStoreBoard>();
            public readonly List<WoodStoreBoardAllocation> Reservations = new List<WoodStoreBoardAllocation>();
            public readonly List<WoodStoreChecksum> InventoryChecksums = new List<WoodStoreChecksum>();
            public readonly List<WoodStoreChecksum> ReservationChecksums = new List<WoodStoreChecksum>();

            public IQueryable<WoodStoreBoard> RunGetBoardsFunction() => Boards.AsQueryable();
            public IQueryable<WoodStoreBoardAllocation> RunGetReservationsFunction() => Reservations.AsQueryable();
            public IQueryable<WoodStoreChecksum> CalculateInventoryChecksumFunction() => InventoryChecksums.AsQueryable();
            public IQueryable<WoodStoreChecksum> CalculateReservationChecksumFunction() => ReservationChecksums.AsQueryable();
        }
    }
}
