using MiveTra.DigitalFactory.FileWatcher.Persistence.DbModels;
using System.Linq;

namespace MiveTra.DigitalFactory.FileWatcher.Persistence.StoredProcedureRunners
{
    /// <summary>
    /// Query results are built lazily and are not tracked; each enumeration queries the database
    /// again.
    /// </summary>
    public interface IStoredProcedureRunner
    {
        IQueryable<WoodStoreBoard> RunGetBoardsFunction();
        IQueryable<WoodStoreBoardAllocation> RunGetReservationsFunction();
        /// <summary>
        /// Calculates checksum from view/table Bestand
        /// </summary>
        IQueryable<WoodStoreChecksum> CalculateInventoryChecksumFunction();
        /// <summary>
        /// Calculates checksum from view/table Reservierung
        /// </summary>
        IQueryable<WoodStoreChecksum> CalculateReservationChecksumFunction();
    }
}
