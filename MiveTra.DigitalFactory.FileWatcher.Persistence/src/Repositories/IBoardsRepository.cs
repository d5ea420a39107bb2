using MiveTra.DigitalFactory.FileWatcher.Persistence.DbModels;
using System.Linq;

namespace MiveTra.DigitalFactory.FileWatcher.Persistence.Repositories
{
    public interface IBoardsRepository
    {
        IQueryable<WoodStoreBoard> GetBoards();

        /// <summary>
        /// Lists only boards that have reservations, with their total quantity.
        /// </summary>
        IQueryable<WoodStoreBoardAllocation> GetBoardsReservations();

        /// <summary>
        /// Detects changes in store inventory or reservations
        /// </summary>
        bool CheckDataWasChanged();
    }
}
