/*
 * Declares the application logic's operations: token validation and customer lookup, starting and
 * stopping directory watchers and storage import, checking a directory's configuration, access to
 * import entries, pruning old log entries, and several parameterless Show and Visit actions.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MiveTra.DigitalFactory.FileWatcher.Model.Interfaces
{
    public interface IApplicationLogic
    {
        /// <summary>
        /// Returns whether the token is valid together with the targets it allows.
        /// </summary>
        Task<(bool IsValid, ICollection<TargetEntry> Targets)> ValidateTokenAsync(string token);

        Task<string> GetCustomerAsync(string token);

        void VisitDraberoWebsite();

        void InitializeDirectoryWatchers();

        void StopDirectoryWatchers();

        (bool isValid, bool isMonitored) ValidateDirectoryConfiguration(string directory);

        /// <summary>
        /// Only a getter is declared, so callers can use the collection but cannot replace it
        /// through this interface.
        /// </summary>
        IImportEntryCollection ImportEntryCollection { get; }

        void RemoveOldLogEntries();

        void ShowImprint();

        void ShowDataProtectionStatement();

        void ShowLegalInfo();

        void ShowDocs();

        void ShowLegalCompliance();

        void InitializeStorageImport();

        void StopStorageImport();
    }
}
