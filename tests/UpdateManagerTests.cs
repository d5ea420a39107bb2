/*
 * Builds a local release folder holding a newer package whose executable is plain text, then runs
 * UpdateManager.TryUpdate against it. The package must be downloaded into the packages folder
 * beside the application folder but refused for its signature, and no new app folder may appear. A
 * second manager with auto update off and a missing install folder must log nothing. The finally
 * block removes the release folder and the downloaded package.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using MiveTra.DigitalFactory.FileWatcher.UI.Update;
using Xunit;

namespace MiveTra.DigitalFactory.FileWatcher.Tests
{
    public class UpdateManagerTests
    {
        [Fact]
        public async Task AnUnsignedNewerPackageIsDownloadedButNeverApplied()
        {
            var installFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            // BaseDirectory ends with a separator, and trimming it lets GetDirectoryName return
            // the parent of the output folder, where packages and app-99.0.0 are checked.
            var root = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            // Version 99.0.0 is set high so the package counts as newer.
            const string package = "FENTAVAN File Agent-99.0.0-full.nupkg";
            try
            {
                using (var archive = ZipFile.Open(Path.Combine(installFolder, package), ZipArchiveMode.Create))
                using (var writer = new StreamWriter(archive.CreateEntry("lib/net45/FENTAVAN File Agent.exe").Open()))
                {
                    writer.Write("not a signed program");
                }

                var bytes = File.ReadAllBytes(Path.Combine(installFolder, package));
                var sha1 = BitConverter.ToString(SHA1.Create().ComputeHash(bytes)).Replace("-", string.Empty);
                // The RELEASES line holds the package's SHA-1 as hex without dashes, its file name
                // and its length in bytes, separated by spaces; the hash matches the bytes written
                // above.
                File.WriteAllText(Path.Combine(installFolder, "RELEASES"), $"{sha1} {package} {bytes.Length}");
                var logger = new TestLogger<UpdateManager>();

                await new UpdateManager(logger, new UpdateSettings { AutoUpdateEnabled = true, InstallUrl = installFolder }).TryUpdate();

                Assert.True(File.Exists(Path.Combine(root, "packages", package)));
                Assert.Contains("Update package has no valid signature.", logger.Messages);
                Assert.False(Directory.Exists(Path.Combine(root, "app-99.0.0")));

                var switchedOff = new TestLogger<UpdateManager>();
                // The install folder does not exist, yet nothing is logged, which shows TryUpdate
                // does not touch the location when AutoUpdateEnabled is false.
                await new UpdateManager(switchedOff, new UpdateSettings { AutoUpdateEnabled = false, InstallUrl = Path.Combine(installFolder, "missing") }).TryUpdate();
                Assert.Empty(switchedOff.Messages);
            }
            finally
            {
                Directory.Delete(installFolder, true);
                File.Delete(Path.Combine(root, "packages", package));
            }
        }
    }
}
