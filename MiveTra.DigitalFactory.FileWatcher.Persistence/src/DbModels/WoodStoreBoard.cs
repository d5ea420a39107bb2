/*
 * Maps rows returned by the inventory database function onto entity classes. WoodStoreBoard holds
 * one board's codes, dimensions, grain, cost and stock. WoodStoreBoardAllocation holds a per-board
 * reserved quantity. The Column attributes bind each property to its database column name.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MiveTra.DigitalFactory.FileWatcher.Persistence.DbModels
{
    /// <summary>
    /// The numeric values are what the Maserung column holds, so renumbering them would misread
    /// stored grain directions.
    /// </summary>
    public enum WoodStoreGrain
    {
        NoGrain = 0,
        Lengthwise = 1,
        Crosswise = 2
    }

    /// <summary>
    /// database model in view/table Bestand
    /// </summary>
    public class WoodStoreBoard
    {
        [Column("Identnummer")]
        public string BoardCode { get; set; }
        [Column("Material")]
        public string MaterialCode { get; set; }
        [Column("Dekor")]
        public string Decor { get; set; }
        [Column("Laenge")]
        public int? Length { get; set; }
        [Column("Breite")]
        public int? Width { get; set; }
        [Column("Dicke")]
        public int? Thickness { get; set; }
        [Column("Maserung")]
        public WoodStoreGrain? Grain { get; set; }
        [Column("Kosten")]
        public double? Cost { get; set; }
        [Column("BestandPhys")]
        public int? PhysicalInventory { get; set; }
        /// <summary>
        /// Barcode has no Column attribute, so EF Core maps it by convention to a column named
        /// Barcode.
        /// </summary>
        public string Barcode { get; set; }
    }

    public class WoodStoreBoardAllocation
    {
        [Column("Identnummer")]
        public string BoardCode { get; set; }

        [Column("Menge")]
        public int? Quantity { get; set; }
    }
}
