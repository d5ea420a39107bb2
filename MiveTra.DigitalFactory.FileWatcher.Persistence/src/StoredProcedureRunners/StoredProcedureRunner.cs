/*
 * Builds EF Core queries over the database functions GetBestand and GetReservierung from raw SQL.
 * Each query is marked no-tracking and returned as a composable IQueryable, which runs only when
 * it is enumerated.
 */
using MiveTra.DigitalFactory.FileWatcher.Persistence.DbModels;
using Microsoft.EntityFrameworkCore;
using System.Linq;

namespace MiveTra.DigitalFactory.FileWatcher.Persistence.StoredProcedureRunners
{
    public class StoredProcedureRunner : IStoredProcedureRunner
    {
        private readonly WoodStoreDbContext _DbContext;

        public StoredProcedureRunner(WoodStoreDbContext dbContext)
        {
            _DbContext = dbContext;
        }

        public IQueryable<WoodStoreBoard> RunGetBoardsFunction()
        {
            return _DbContext.Boards.FromSqlRaw("select * from dbo.GetBestand()").AsNoTracking();
        }

        public IQueryable<WoodStoreBoardAllocation> RunGetReservationsFunction()
        {
            // Sums the reserved quantity per board. The inner join drops reservations whose
            // Identnummer is absent from the inventory, and boards without reservations yield no
            // row.
            return _DbContext.Reservations.FromSqlRaw(@"select b.Identnummer, sum(r.Menge) as Menge
                  from dbo.GetBestand() as b join dbo.GetReservierung() as r on b.Identnummer = r.Identnummer 
                  group by b.Identnummer").AsNoTracking();
        }

        public IQueryable<WoodStoreChecksum> CalculateInventoryChecksumFunction()
        {
            // Yields one checksum per inventory row rather than a single total, so the caller must
            // aggregate the rows.
            return _DbContext.Checksum.FromSqlRaw(@"select BINARY_CHECKSUM(*) as Checksum
                  from dbo.GetBestand()").AsNoTracking();

        }

        public IQueryable<WoodStoreChecksum> CalculateReservationChecksumFunction()
        {
            return _DbContext.Checksum.FromSqlRaw(@"select BINARY_CHECKSUM(*) as Checksum
                  from dbo.GetReservierung()").AsNoTracking();
        }
    }
}
