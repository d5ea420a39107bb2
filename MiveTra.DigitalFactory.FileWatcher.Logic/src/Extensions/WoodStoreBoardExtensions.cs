/*
 * Projects wood-store board and allocation rows into the import DTOs, copying fields one to one
 * and turning a null quantity into 0. Both methods only add a Select to the query, so nothing is
 * read until the caller enumerates the result.
 */
using MiveTra.DigitalFactory.ApiGateway.Client;
using MiveTra.DigitalFactory.FileWatcher.Persistence.DbModels;
using System.Linq;

namespace MiveTra.DigitalFactory.FileWatcher.Logic.Extensions
{
    /// <summary>
    /// Turns the woodStore rows into the materials service's inventory types.
    /// </summary>
    public static class WoodStoreBoardExtensions
    {
        public static IQueryable<ImportMaterialType> ToDtos(this IQueryable<WoodStoreBoard> boards)
        {
            // Grain is sent as the text of its value, and a board with no physical inventory is
            // reported with quantity 0.
            return boards.Select(b => new ImportMaterialType
            {
                TypeCode = b.BoardCode,
                Quantity = b.PhysicalInventory ?? 0,
                MaterialCode = b.MaterialCode,
                Decor = b.Decor,
                Length = b.Length,
                Width = b.Width,
                Thickness = b.Thickness,
                Grain = b.Grain.ToString(),
                Cost = b.Cost,
                Barcode = b.Barcode
            });
        }

        public static IQueryable<ImportAllocation> ToDtos(this IQueryable<WoodStoreBoardAllocation> allocations)
        {
            return allocations.Select(a => new ImportAllocation { TypeCode = a.BoardCode, Quantity = a.Quantity ?? 0 });
        }
    }
}
