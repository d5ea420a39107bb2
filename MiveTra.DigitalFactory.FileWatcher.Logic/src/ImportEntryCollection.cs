/*
 * Keeps an in-memory list of import status entries mirrored to Data/ImportEntries.csv under the
 * given directory. The constructor loads existing rows. Add and AddRange append to the list, raise
 * OnInsertComplete, then append the same rows to the file, which is rebuilt from the whole list if
 * it has gone missing. Clear, Remove and RemoveOldData change only the list, so the file keeps
 * those rows and they come back on the next construction.
 */
using MiveTra.DigitalFactory.FileWatcher.Model;
using MiveTra.DigitalFactory.FileWatcher.Model.Interfaces;
using Microsoft.Extensions.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace MiveTra.DigitalFactory.FileWatcher.Logic
{
    public class ImportEntryCollection : IImportEntryCollection
    {
        /// <summary>
        /// Raised after each insert, with the added entry, or the sequence given to AddRange, as
        /// sender.
        /// </summary>
        public event EventHandler OnInsertComplete;

        private readonly string _ImportEntryPath;
        private readonly List<ImportStatusEntry> _Entries = new List<ImportStatusEntry>();
        private readonly int _DaysToKeepEntries;
        private readonly ILogger<ImportEntryCollection> _Logger;

        public ImportEntryCollection(string directoryPath, int daysToKeep, ILogger<ImportEntryCollection> logger)
        {
            this._ImportEntryPath = Path.Combine(directoryPath, "Data", "ImportEntries.csv");
            this._DaysToKeepEntries = daysToKeep;
            this._Logger = logger;

            try
            {
                // Skip(1) drops the header row. ToList parses every row before AddRange runs, so
                // one bad row leaves the list empty.
                if (File.Exists(_ImportEntryPath))
                    _Entries.AddRange(
                    File.ReadAllLines(_ImportEntryPath)
                    .Skip(1)
                    .Select(v => ImportStatusEntry.FromCsv(v))
                    .ToList());
            }
            catch (IOException ex)
            {
                logger.LogError(ex, "The file {file} is in access. Make sure to close the file.", _ImportEntryPath);
            }
            catch (Exception ex)
            {
                // The bad file is renamed with a timestamp down to the second, as in
                // ImportEntries_invalidData_yyyy-MM-dd-HH-mm-ss.csv, so the next write starts a
                // fresh file with a header.
                string date = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
                var path = Path.Combine(Path.GetDirectoryName(_ImportEntryPath), Path.GetFileNameWithoutExtension(_ImportEntryPath) + "_invalidData_" + date + ".csv");

                File.Move(_ImportEntryPath, path);
                logger.LogError(ex, "Invalid entry data file was found and replaced. Invalid data was moved to '{path}'", path);
            }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public int Count
        {
            get
            {
                return _Entries.Count;
            }
        }

        public void Add(ImportStatusEntry item)
        {
            // The entry goes into the list before the write, so a recreated file already includes
            // it from the list and does not get it twice.
            this._Entries.Add(item);
            OnInsertComplete(item, EventArgs.Empty);

            this.WriteCsvFile(new Collection<ImportStatusEntry> { item });
        }

        public void AddRange(IEnumerable<ImportStatusEntry> entries)
        {
            this._Entries.AddRange(entries);
            OnInsertComplete(entries, EventArgs.Empty);

            this.WriteCsvFile(entries);
        }

        private void WriteCsvFile(IEnumerable<ImportStatusEntry> items = null)
        {
            // A missing file is recreated from the header plus every listed entry, and items is
            // ignored because the list already holds them.
            if (!File.Exists(_ImportEntryPath))
            {
                string header = ImportStatusEntry.GetImportEntryHeader();

                Directory.CreateDirectory(Path.GetDirectoryName(_ImportEntryPath));
                File.WriteAllText(this._ImportEntryPath, header);

                foreach (var item in this._Entries)
                {
                    File.AppendAllText(this._ImportEntryPath, item.ToCsvString());
                }
            }
            else if (items != null)
            {
                // An IO error stops appending at the failing item and is only logged; the list
                // still holds every item, so the file and the list can differ.
                try
                {
                    foreach (var item in items)
                    {
                        File.AppendAllText(this._ImportEntryPath, item.ToCsvString());
                    }
                }
                catch (IOException ex)
                {
                    this._Logger.LogError(ex, "The file {file} is in access. Make sure to close the file.", _ImportEntryPath);
                }
            }
        }

        public void Clear()
        {
            this._Entries.Clear();
        }

        public bool Contains(ImportStatusEntry item)
        {
            return this._Entries.Contains(item);
        }

        public void CopyTo(ImportStatusEntry[] array, int arrayIndex)
        {
            this._Entries.CopyTo(array, arrayIndex);
        }

        public IEnumerator GetEnumerator()
        {
            return this._Entries.GetEnumerator();
        }

        public bool Remove(ImportStatusEntry item)
        {
            return this._Entries.Remove(item);
        }

        public void RemoveOldData()
        {
            // For example, with daysToKeep 30, an entry stamped 31 days before now is dropped and
            // one stamped 29 days before is kept; the CSV file is not touched.
            this._Entries.RemoveAll(entry => entry.Timestamp < DateTime.Now.AddDays(-_DaysToKeepEntries));
        }

        IEnumerator<ImportStatusEntry> IEnumerable<ImportStatusEntry>.GetEnumerator()
        {
            return this._Entries.GetEnumerator();
        }
    }
}
