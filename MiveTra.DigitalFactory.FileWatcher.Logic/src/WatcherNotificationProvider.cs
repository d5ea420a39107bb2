/*
 * Relays watcher errors to whoever subscribed, through two events: import errors and
 * missing-access errors. The error object itself (a file import info, an invalid config info or a
 * bare path) goes in the sender slot with empty args, so a handler must test the sender's type.
 * With no subscriber, nothing happens.
 */
using MiveTra.DigitalFactory.FileWatcher.Model;
using MiveTra.DigitalFactory.FileWatcher.Model.Interfaces;
using System;

namespace MiveTra.DigitalFactory.FileWatcher.Logic
{
    /// <summary>
    /// Passes the watchers' errors on to the subscribers, with the error's details as sender.
    /// </summary>
    public class WatcherNotificationProvider : IWatcherNotificationProvider
    {
        public event EventHandler ImportError;

        public event EventHandler NoAccessError;

        public void SetImportError(FileImportInfo errorInfo)
        {
            ImportError?.Invoke(errorInfo, EventArgs.Empty);
        }

        public void SetImportError(InvalidConfigInfo errorInfo)
        {
            ImportError?.Invoke(errorInfo, EventArgs.Empty);
        }

        public void SetNoAccessError(string path)
        {
            NoAccessError?.Invoke(path, EventArgs.Empty);
        }

        public void SetNoAccessError(FileImportInfo errorInfo)
        {
            NoAccessError?.Invoke(errorInfo, EventArgs.Empty);
        }
    }
}
