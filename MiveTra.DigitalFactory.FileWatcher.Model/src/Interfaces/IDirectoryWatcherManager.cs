/*
 * Two calls that bring the whole set of directory watchers up and down.
 */
namespace MiveTra.DigitalFactory.FileWatcher.Model.Interfaces
{
    public interface IDirectoryWatcherManager
    {
        void InitializeDirectoryWatchers();


        void StopDirectoryWatchers();
    }
}
