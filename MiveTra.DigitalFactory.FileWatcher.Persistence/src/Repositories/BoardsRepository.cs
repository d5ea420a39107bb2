/*
 * Passes board and reservation queries through from the stored procedure runner. It detects
 * whether either data set changed since the last check by summing row checksums and comparing each
 * sum with the value kept in the shared memory cache. CheckDataWasChanged updates the cache as it
 * checks, so after a change only the first caller sees true.
 */
using MiveTra.DigitalFactory.FileWatcher.Persistence.DbModels;
using MiveTra.DigitalFactory.FileWatcher.Persistence.StoredProcedureRunners;
using Microsoft.Extensions.Caching.Memory;
using System.Linq;

namespace MiveTra.DigitalFactory.FileWatcher.Persistence.Repositories
{
    public class BoardsRepository : IBoardsRepository
    {
        private readonly IStoredProcedureRunner _StoredProcedureRunner;
        private readonly IMemoryCache _MemoryCache;
        private const string _StorageChecksumCacheKey = "StorageChecksum";
        private const string _ReservationChecksumCacheKey = "ReservationChecksum";

        public BoardsRepository(IStoredProcedureRunner storedProcedureRunner, IMemoryCache memoryCache)
        {
            _StoredProcedureRunner = storedProcedureRunner;
            _MemoryCache = memoryCache;
        }

        public IQueryable<WoodStoreBoard> GetBoards()
        {
            return _StoredProcedureRunner.RunGetBoardsFunction();
        }


        public IQueryable<WoodStoreBoardAllocation> GetBoardsReservations()
        {
            return _StoredProcedureRunner.RunGetReservationsFunction();
        }

        public bool CheckDataWasChanged()
        {
            bool newDataFound = false;

            // Sums the per-row checksums as long, counting a null checksum as 0. For example, rows
            // with 5, null and -2 give 3. Calling Sum runs the query against the database.
            long? storageChecksum = _StoredProcedureRunner.CalculateInventoryChecksumFunction()?.Sum(c => (long?)c.Checksum ?? 0L);
            long? reservationChecksum = _StoredProcedureRunner.CalculateReservationChecksumFunction()?.Sum(c => (long?)c.Checksum ?? 0L);

            // A missing cache entry counts as a change, so the first call after startup returns
            // true and stores the current sum.
            if (!_MemoryCache.TryGetValue(_StorageChecksumCacheKey, out long cachedInventoryChecksum) || cachedInventoryChecksum != storageChecksum)
            {
                _MemoryCache.Set(_StorageChecksumCacheKey, storageChecksum);
                newDataFound = true;
            }

            // This check runs even when the inventory check already found a change, so one call
            // refreshes both cached checksums.
            if (!_MemoryCache.TryGetValue(_ReservationChecksumCacheKey, out long cachedReservationChecksum) || cachedReservationChecksum != reservationChecksum)
            {
                _MemoryCache.Set(_ReservationChecksumCacheKey, reservationChecksum);
                newDataFound = true;
            }

            return newDataFound;
        }
    }
}
