/*
 * A collection of ImportStatusEntry rows that adds bulk insert, pruning of old rows, and an event
 * raised when an insert completes.
 */
using System;
using System.Collections.Generic;

namespace MiveTra.DigitalFactory.FileWatcher.Model.Interfaces
{
    public interface IImportEntryCollection : ICollection<ImportStatusEntry>
    {
        void RemoveOldData();


        void AddRange(IEnumerable<ImportStatusEntry> entries);


        event EventHandler OnInsertComplete;
    }
}
