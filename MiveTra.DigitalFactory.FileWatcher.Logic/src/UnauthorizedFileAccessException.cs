using System;
using System.IO;

namespace MiveTra.DigitalFactory.FileWatcher.Logic
{
    /// <summary>
    /// Raised when a file in a watched folder cannot be read; File names the file.
    /// </summary>
    public class UnauthorizedFileAccessException : Exception
    {
        public FileInfo File { get; }

        public UnauthorizedFileAccessException(FileInfo file)
        {
            this.File = file;
        }
    }
}
