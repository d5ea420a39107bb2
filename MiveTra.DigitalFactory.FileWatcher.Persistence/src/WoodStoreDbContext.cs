/*
 * An EF Core context exposing boards, reservation totals and checksums as sets that the runner
 * fills through raw SQL.
 */
using MiveTra.DigitalFactory.FileWatcher.Persistence.DbModels;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations.Schema;

namespace MiveTra.DigitalFactory.FileWatcher.Persistence
{
    public class WoodStoreDbContext : DbContext
    {
        public WoodStoreDbContext(DbContextOptions<WoodStoreDbContext> dbContextOptions) : base(dbContextOptions)
        {

        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Reservation totals and checksums are keyless because their SQL results have no
            // identifying column. Boards are keyed by BoardCode, so each board code must be unique
            // in the results.
            modelBuilder.Entity<WoodStoreBoardAllocation>().HasNoKey();
            modelBuilder.Entity<WoodStoreBoard>().HasKey(b => b.BoardCode);
            modelBuilder.Entity<WoodStoreChecksum>().HasNoKey();
        }

        public DbSet<WoodStoreBoard> Boards { get; set; }
        public DbSet<WoodStoreBoardAllocation> Reservations { get; set; }
        public DbSet<WoodStoreChecksum> Checksum { get; set; }

    }

    public class WoodStoreChecksum
    {
        [Column("Checksum")]
        public int? Checksum { get; set; }
    }
}
