/*
 * Contract for one directory's watcher: a scan that takes the import entry list, two overloads
 * that disable it, and the file-access notices it has collected.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MiveTra.DigitalFactory.FileWatcher.Model.Interfaces
{
    public interface IDirectoryWatcher
    {
        Task CheckDirectoryForChangesAsync(List<ImportStatusEntry> importEntries, int nrOfFilesProcessedOnCheck);


        string DisableDirectoryWatcher(IList<ImportStatusEntry> importEntries);


        List<string> FileAccessNotifications { get; }


        void DisableDirectoryWatcher(InvalidConfigInfo invalidConfigInfo);
    }
}
