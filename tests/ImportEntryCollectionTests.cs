/*
 * Checks that import log entries written through one collection are read back by a new collection
 * on the same folder, and that a data file with an unreadable line is moved aside so the
 * collection starts empty. NewCollection builds each collection on the temporary folder.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Logging.Abstractions;
using MiveTra.DigitalFactory.FileWatcher.Logic;
using MiveTra.DigitalFactory.FileWatcher.Model;
using Xunit;

namespace MiveTra.DigitalFactory.FileWatcher.Tests
{
    public class ImportEntryCollectionTests : TempFolderTest
    {
        private ImportEntryCollection NewCollection()
        {
            var collection = new ImportEntryCollection(Dir, 30, NullLogger<ImportEntryCollection>.Instance);
            collection.OnInsertComplete += (sender, e) => { }; // Add and AddRange raise it unchecked
            return collection;
        }

        [Fact]
        public void EntriesAreKeptForANewInstance()
        {
            var time = new DateTime(2024, 3, 5, 14, 7, 9);
            var collection = NewCollection();
            collection.AddRange(new[]
            {
                new ImportStatusEntry { Timestamp = time, FileName = "a.zip", Target = "productionManager", State = "Import succeeded" + Environment.NewLine + "Link:http://localhost/jobs/1" },
                new ImportStatusEntry { Timestamp = time, FileName = "b.hol", Target = "productionAssist", State = "Queued" }
            });
            collection.Add(new ImportStatusEntry { Timestamp = time, FileName = "c.csv", Target = "intelliDivide Cutting", State = "Failed" });

            // A fresh collection on the same Dir can only know these entries from what the first
            // one wrote to disk, so this checks that entries are persisted and not just held in
            // memory.
            var entries = NewCollection().ToList();

            Assert.Equal(new[] { "a.zip", "b.hol", "c.csv" }, entries.Select(e => e.FileName));
            // The first State spans two lines, so the stored form must keep a multi-line value
            // inside one entry rather than splitting it into rows.
            Assert.Equal(new[] { "Import succeeded" + Environment.NewLine + "Link:http://localhost/jobs/1", "Queued", "Failed" }, entries.Select(e => e.State));
            Assert.Equal("productionAssist", entries[1].Target);
            // The time has whole seconds only, matching the seconds-precision timestamps of the
            // data file line in the next test.
            Assert.All(entries, e => Assert.Equal(time, e.Timestamp));
        }

        [Fact]
        public void DataFileWithABadLineIsMovedAside()
        {
            var data = Directory.CreateDirectory(Path.Combine(Dir, "Data")).FullName;
            // The file has the header, one well-formed line and one bad line; the assertion below
            // expects no entries, so the good line is not kept either.
            File.WriteAllText(Path.Combine(data, "ImportEntries.csv"),
                ImportStatusEntry.GetImportEntryHeader() + "2024-03-05 14:07:09;a.zip;productionManager;ok\nnot a line\n");

            Assert.Empty(NewCollection());
            Assert.False(File.Exists(Path.Combine(data, "ImportEntries.csv")));
            // Exactly one renamed file must exist, with _invalidData_ and a varying part in its
            // name.
            Assert.Single(Directory.GetFiles(data, "ImportEntries_invalidData_*.csv"));
        }
    }
}
