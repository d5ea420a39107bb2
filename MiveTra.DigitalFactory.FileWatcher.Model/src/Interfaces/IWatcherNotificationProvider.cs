/*
 * Contract that raises two events, one for import errors and one for missing file access, each set
 * through overloads that take detail objects or a path.
 */
using System;

namespace MiveTra.DigitalFactory.FileWatcher.Model.Interfaces
{
    public interface IWatcherNotificationProvider
    {
        event EventHandler ImportError;


        void SetImportError(FileImportInfo errorInfo);


        void SetImportError(InvalidConfigInfo errorInfo);


        event EventHandler NoAccessError;


        void SetNoAccessError(string path);


        void SetNoAccessError(FileImportInfo errorInfo);
    }
}
