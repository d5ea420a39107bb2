/*
 * Exercises DirectoryWatcher on a temp folder, using gateway services from Gateway.Factory. The
 * tests cover search patterns per target and action, parsing of .hol feedback lines, and the path
 * of dropped files through Running into Completed or Failed, with an .err file beside each
 * failure. Each CheckDirectoryForChangesAsync call takes at most the given number of files and
 * records progress as ImportStatusEntry items in the shared list, so tests call it repeatedly to
 * step a file through its states. Feedback is batched and sent at most every two seconds, which is
 * why some tests wait between checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging.Abstractions;
using MiveTra.DigitalFactory.ApiGateway.Client;
using MiveTra.DigitalFactory.ApiGateway.Client.Interfaces;
using MiveTra.DigitalFactory.FileWatcher.Logic;
using MiveTra.DigitalFactory.FileWatcher.Model;
using MiveTra.DigitalFactory.FileWatcher.Model.Interfaces;
using Newtonsoft.Json;
using Xunit;
using Res = MiveTra.DigitalFactory.FileWatcher.Resources.Resources;

namespace MiveTra.DigitalFactory.FileWatcher.Tests
{
    public class DirectoryWatcherTests : TempFolderTest
    {
        private static readonly FeedbackWorkplace EdgeBanding = new FeedbackWorkplace { Id = "wp-1", DisplayName = "Edge banding" };

        /// <summary>A watcher on the test folder, made as the manager makes it, with the services for the token.</summary>
        private DirectoryWatcher Watch(DirectoryTargetConfig config, string token = "demo-token", Func<IProductionFeedbackService, IProductionFeedbackService> feedback = null)
        {
            var services = Gateway.Factory();
            // Every watcher looks at the test's own folder and moves finished files, so the
            // Completed and Failed subfolders exist for the assertions.
            config.Directory = Dir;
            config.AfterUploadAction = FileActionType.Move;
            var feedbackService = services.CreateProductionFeedbackService(token);
            // The optional wrapper replaces the feedback service before the factory builds the
            // watcher; the final 30 is passed through as given.
            return (DirectoryWatcher)new DirectoryWatcherFactory(new WatcherNotificationProvider(), NullLogger<DirectoryWatcher>.Instance).Create(
                services.CreateProductionImportService(token), feedback?.Invoke(feedbackService) ?? feedbackService,
                services.CreateOptimizationImportService(token), services.CreateCommonServices(token), config, 30);
        }

        /// <summary>Checks the folder as the manager's timer does, one file per check.</summary>
        private static async Task<List<ImportStatusEntry>> Check(DirectoryWatcher watcher, int times, List<ImportStatusEntry> entries = null)
        {
            // Reusing a list passed in lets a test continue one file's history across separate
            // calls.
            entries = entries ?? new List<ImportStatusEntry>();
            for (var i = 0; i < times; i++)
                await watcher.CheckDirectoryForChangesAsync(entries, 1);
            return entries;
        }

        private static string PpsLine(string timestamp, string quantity, string barcode)
        {
            // A PPS line has 31 comma-separated cells. Only cell 0 (timestamp), cell 5 (quantity)
            // and cell 30 (barcode) are filled, and the null cells join as empty, giving 30
            // commas.
            var cells = new string[31];
            (cells[0], cells[5], cells[30]) = (timestamp, quantity, barcode);
            return string.Join(",", cells);
        }

        /// <summary>
        /// Shared optimization template-import row; the machine is the only thing the two cutting
        /// tests vary.
        /// </summary>
        private static DirectoryTargetConfig CuttingTemplateImport(ImportParameterMachine machine) => new DirectoryTargetConfig
        {
            Target = TargetType.IntelliDivide,
            TargetAction = TargetActionType.OptimizationImportViaTemplate,
            ActionGroup = GatewayActionGroup.Optimization,
            ImportTemplate = new ImportTemplate { Id = "id-csv", FileExtension = "csv" },
            ImportParameters = new ImportParameter { Id = "p-cut" },
            ImportMachine = machine
        };

        /// <summary>
        /// Builds a path under the test folder, for example InFolder("Failed", "a.zip") gives
        /// Dir\Failed\a.zip.
        /// </summary>
        private string InFolder(params string[] parts) => Path.Combine(new[] { Dir }.Concat(parts).ToArray());

        [Fact]
        public void SearchPatternFollowsTargetAndAction()
        {
            string Pattern(TargetType target, TargetActionType action, string extension = null) =>
                DirectoryWatcher.GetImportFileExtensionSearchPattern(new DirectoryTargetConfig
                {
                    Target = target,
                    TargetAction = action,
                    ImportTemplate = extension == null ? null : new ImportTemplate { FileExtension = extension }
                });

            // Plain imports watch zip files whatever the target.
            Assert.Equal("*.zip", Pattern(TargetType.ProductionManager, TargetActionType.Import));
            Assert.Equal("*.csv", Pattern(TargetType.ProductionManager, TargetActionType.ImportViaTemplate, "csv"));
            // The template extension a-b is not used, and the pattern falls back to *.zip, while
            // csv on the line above is used as given.
            Assert.Equal("*.zip", Pattern(TargetType.ProductionManager, TargetActionType.ImportViaTemplate, "a-b"));
            // Feedback watches .hol files and sending to the assistant watches .saw files, fixed
            // by target and action alone.
            Assert.Equal("*.hol", Pattern(TargetType.ProductionAssist, TargetActionType.Feedback));
            Assert.Equal("*.saw", Pattern(TargetType.ProductionAssistCutting, TargetActionType.SendToProductionAssist));
            Assert.Equal("*.zip", Pattern(TargetType.IntelliDivideNesting, TargetActionType.Import));
            Assert.Equal("*.zip", Pattern(TargetType.IntelliDivide, TargetActionType.Import));
            Assert.Equal("*.csv", Pattern(TargetType.IntelliDivide, TargetActionType.OptimizationImportViaTemplate, "csv"));
            // An optimization template import without a template gives an empty pattern, not *.zip
            // as in the plain imports.
            Assert.Equal("", Pattern(TargetType.IntelliDivide, TargetActionType.OptimizationImportViaTemplate));
        }

        [Fact]
        public void PpsLinesGiveFeedbacksAndBadLinesAnError()
        {
            var watcher = Watch(new DirectoryTargetConfig { Target = TargetType.ProductionAssist, TargetAction = TargetActionType.Feedback, FeedbackWorkplace = EdgeBanding });
            // Three lines: a valid one, one whose dashed timestamp does not parse, and one whose
            // quantity is a word.
            File.WriteAllLines(InFolder("shift.hol"), new[] { PpsLine("20240305140709", "3", "B1"), PpsLine("2024-03-05 14:07", "1", "B3"), PpsLine("20240305140710", "three", "B2") });

            // Parsing keeps the good lines in the request and reports the rest in the result,
            // without sending anything.
            var (request, result) = watcher.ParsePpsFileAndBuildFeedbackRequest(new FileInfo(InFolder("shift.hol")));

            var feedback = Assert.Single(request.Feedbacks);
            // The quantity is parsed to a long, and the compact 14-digit timestamp to a date and
            // time down to the second.
            Assert.Equal(("B1", 3L, new DateTime(2024, 3, 5, 14, 7, 9)), (feedback.Identification.Barcode, feedback.Quantity, feedback.Timestamp.DateTime));
            // Any bad line turns the whole result into Error. The error text names barcode B2, and
            // the dashed-timestamp line B3 is left out of the request.
            Assert.Equal(FeedbackState.Error, result.State);
            Assert.Contains("B2", result.ErrorText);
        }

        [Fact]
        public async Task ZipDroppedForProductionManagerEndsInCompleted()
        {
            var watcher = Watch(new DirectoryTargetConfig { Target = TargetType.ProductionManager, TargetAction = TargetActionType.Import });
            // A valid zip holding one small csv entry; both usings dispose before the watcher
            // runs, so the archive is complete and unlocked.
            using (var zip = new ZipArchive(File.Create(InFolder("order.zip")), ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("parts.csv").Open()))
                writer.Write("part;1");

            var entries = await Check(watcher, 4); // started, processing, done, nothing left

            Assert.True(File.Exists(InFolder("Completed", "order.zip")));
            // Running must end up empty, so nothing belonging to the file is left behind there.
            Assert.Empty(Directory.GetFiles(InFolder("Running")));
            var entry = Assert.Single(entries);
            // One entry per file: the same entry is updated through every step rather than a new
            // one being added.
            Assert.Equal(("order.zip", Targets.TargetNameProductionManager, Res.ImportEntryImportSucceeded), (entry.FileName, entry.Target, entry.State));
        }

        [Fact]
        public async Task BrokenZipEndsInFailedWithItsErrorFile()
        {
            var watcher = Watch(new DirectoryTargetConfig { Target = TargetType.ProductionManager, TargetAction = TargetActionType.Import });
            // Plain text under a .zip name, so the failure comes when the archive is read.
            File.WriteAllText(InFolder("broken.zip"), "not a zip");

            var entries = await Check(watcher, 4);

            Assert.True(File.Exists(InFolder("Failed", "broken.zip")));
            // The .err file next to the failed file holds the error text.
            Assert.Contains("not a zip archive", File.ReadAllText(InFolder("Failed", "broken.zip.err")));
            Assert.Empty(Directory.GetFiles(InFolder("Running")));
            // StartsWith, because the failed state can carry details after its base text.
            Assert.StartsWith(Res.ImportEntryImportFailed, Assert.Single(entries).State);
        }

        [Fact]
        public async Task HolFileIsFedBackAndTheWorkplacesRefusalReported()
        {
            var watcher = Watch(new DirectoryTargetConfig { Target = TargetType.ProductionAssist, TargetAction = TargetActionType.Feedback, FeedbackWorkplace = EdgeBanding });
            // B2 has quantity 0, which the gateway refuses while it accepts B1.
            File.WriteAllLines(InFolder("shift.hol"), new[] { PpsLine("20240305140709", "3", "B1"), PpsLine("20240305140710", "0", "B2") });

            var entries = await Check(watcher, 1); // queued
            await Task.Delay(2100);                // feedback goes out at most every 2 s
            await Check(watcher, 1, entries);

            // The gateway takes B1 and refuses B2, and the code counts the whole file as failed.
            Assert.Equal(new[] { Res.ImportEntryImportQueued,
                Res.ImportEntryImportFailed + " (1 of 2 feedbacks were refused. Barcode 'B2' with quantity 0 was refused.)" }, entries.Select(e => e.State));
            // The error file sits in Failed under the original name plus .err.
            Assert.True(File.Exists(InFolder("Failed", "shift.hol.err")));
        }

        [Fact]
        public async Task PendingHolFilesAreFedBackInOneCallAndAFileWithoutFeedbacksFails()
        {
            var calls = 0;
            // Wraps the service from the factory to count WorkplaceFeedback calls while still
            // sending them.
            var watcher = Watch(new DirectoryTargetConfig { Target = TargetType.ProductionAssist, TargetAction = TargetActionType.Feedback, FeedbackWorkplace = EdgeBanding },
                feedback: service => new CountingFeedbackService(service, () => calls++));
            File.WriteAllLines(InFolder("a.hol"), new[] { PpsLine("20240305140709", "3", "B1") });
            File.WriteAllLines(InFolder("b.hol"), new[] { PpsLine("20240305140710", "2", "B2") });

            // A limit of 2 lets one call queue both files.
            await watcher.CheckDirectoryForChangesAsync(new List<ImportStatusEntry>(), 2); // both queued
            await Task.Delay(2100);
            // After the wait, a single further check sends every queued file.
            await Check(watcher, 1);

            // Exactly one call shows that both files went out in one batched request.
            Assert.Equal(1, calls);
            Assert.True(File.Exists(InFolder("Completed", "a.hol")) && File.Exists(InFolder("Completed", "b.hol")));

            // Its only line has a short dashed timestamp, so it yields no feedbacks; with nothing
            // to send, the file fails instead of completing.
            File.WriteAllLines(InFolder("c.hol"), new[] { PpsLine("2024-03-05", "1", "B3") });
            await Check(watcher, 1);
            await Task.Delay(2100);
            await Check(watcher, 1);

            Assert.True(File.Exists(InFolder("Failed", "c.hol")));
        }

        [Fact]
        public async Task PendingTemplateImportGivesNoEntry()
        {
            var watcher = Watch(new DirectoryTargetConfig { Target = TargetType.ProductionManager, TargetAction = TargetActionType.ImportViaTemplate, ImportTemplate = new ImportTemplate { Id = "pm-csv", FileExtension = "csv" } });
            // A file already in Running with an .info sidecar: JSON of a FileImportInfo whose
            // ImportStatus is Processing.
            Directory.CreateDirectory(InFolder("Running"));
            File.WriteAllText(InFolder("Running", "job.csv"), "part;1");
            File.WriteAllText(InFolder("Running", "job.csv.info"), JsonConvert.SerializeObject(new FileImportInfo { FileName = "parts.csv", Target = TargetType.ProductionManager, ImportStatus = ImportState.Processing }));

            // Two checks add no status entry and the .info remains, so the pending import is left
            // as it is.
            Assert.Empty(await Check(watcher, 2));
            Assert.True(File.Exists(InFolder("Running", "job.csv.info")));
        }

        [Fact]
        public async Task RefusedUploadEndsInFailedUnderItsOwnName()
        {
            // A token the gateway does not know, so the upload is refused with HTTP 401.
            var watcher = Watch(new DirectoryTargetConfig { Target = TargetType.ProductionManager, TargetAction = TargetActionType.Import }, "unknown-token");
            File.WriteAllText(InFolder("order.zip"), "zip");

            // A single check is enough, since the refusal sends the file straight to Failed.
            var entry = Assert.Single(await Check(watcher, 1));

            // The entry carries the dropped file's own name.
            Assert.Equal(("order.zip", Res.ImportEntryImportFailed), (entry.FileName, entry.State));
            Assert.True(File.Exists(InFolder("Failed", "order.zip")));
            Assert.Contains("401", File.ReadAllText(InFolder("Failed", "order.zip.err")));
        }

        [Fact]
        public async Task CuttingTemplateImportEndsInCompletedWithItsJobLink()
        {
            // m-saw is a machine the gateway knows.
            var watcher = Watch(CuttingTemplateImport(new ImportParameterMachine { Id = "m-saw" }));
            File.WriteAllText(InFolder("cuts.csv"), "part;1");

            var entries = await Check(watcher, 3);

            Assert.True(File.Exists(InFolder("Completed", "cuts.csv")));
            var entry = Assert.Single(entries);
            // The success text is followed by a new line and a Link: line to the created job,
            // ending in /edit-job.
            Assert.StartsWith(Res.ImportEntryImportSucceeded + Environment.NewLine + "Link:http://localhost/jobs/", entry.State);
            Assert.EndsWith("/edit-job", entry.State);
        }

        [Fact]
        public async Task TemplateImportWhoseMachineIsGoneIsRefused()
        {
            // m-old is not among the gateway's machines, and its Name is what the error has to
            // show.
            var watcher = Watch(CuttingTemplateImport(new ImportParameterMachine { Id = "m-old", Name = "Old panel saw" }));
            File.WriteAllText(InFolder("cuts.csv"), "part;1");
            var entries = new List<ImportStatusEntry>();

            // The watcher throws InvalidConfigurationException instead of failing the file, after
            // it has recorded an entry.
            var e = await Assert.ThrowsAsync<InvalidConfigurationException>(() => watcher.CheckDirectoryForChangesAsync(entries, 1));

            Assert.Contains("Old panel saw", e.InvalidConfigInfo.ErrorMessage);
            Assert.Contains("Old panel saw", Assert.Single(entries).State);
            // The file stays in the watched folder, not moved to Running or Failed.
            Assert.True(File.Exists(InFolder("cuts.csv")));
        }

        [Fact]
        public async Task FeedbackServiceRefusesAnEmptyRequestWithoutACall()
        {
            // Backed by services that throw when called, so a Failed result shows the request was
            // rejected before any gateway call.
            var service = new ProductionFeedbackService(new UncallableProductionServices());

            // An empty request and a null request both fail.
            Assert.Equal(FeedbackState.Failed, (await service.WorkplaceFeedback("wp-1", new FeedbackRequest())).State);
            Assert.Equal(FeedbackState.Failed, (await service.WorkplaceFeedback("wp-1", null)).State);
        }

        /// <summary>
        /// Decorator that counts WorkplaceFeedback calls and forwards everything to the wrapped
        /// service.
        /// </summary>
        private class CountingFeedbackService : IProductionFeedbackService
        {
            private readonly IProductionFeedbackService _Service;
            private readonly Action _Count;

            public CountingFeedbackService(IProductionFeedbackService service, Action count) => (_Service, _Count) = (service, count);

            public Task<ICollection<FeedbackWorkplace>> GetFeedbackWorkplaces() => _Service.GetFeedbackWorkplaces();

            public Task<FeedbackResult> WorkplaceFeedback(string workplaceId, FeedbackRequest feedbackRequest)
            {
                _Count();
                return _Service.WorkplaceFeedback(workplaceId, feedbackRequest);
            }
        }

        private class UncallableProductionServices : IProductionServices
        {
            /// <summary>
            /// Throws synchronously when called, so any call ends the test with this message.
            /// </summary>
            private static Task<T> Fail<T>() => throw new Xunit.Sdk.XunitException("The gateway must not be called.");
            public Task<ImportDetails> PMImportAsync(Stream file) => Fail<ImportDetails>();
            public Task<ImportDetails> PMGetImportStateAsync(string correlationId) => Fail<ImportDetails>();
            public Task<ImportDetails> PMImportViaTemplateAsync(ImportFileInfo info, string templateId) => Fail<ImportDetails>();
            public Task<GetImportTemplatesResult> PMGetTemplatesAsync() => Fail<GetImportTemplatesResult>();
            public Task<GetFeedbackWorkplacesResult> PMGetFeedbackWorkplaces() => Fail<GetFeedbackWorkplacesResult>();
            public Task<FeedbackResult> PMWorkplaceFeedback(string workplaceId, FeedbackRequest request) => Fail<FeedbackResult>();
        }
    }
}
