// Stand-in for the update framework's UpdateManager: only the members that the program calls. The
// install URL is a folder holding a RELEASES file (one "SHA1 file-name size" line per package) and
// the packages it names, "<name>-<version>-full.nupkg".
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace Squirrel
{
    public class ReleaseEntry
    {
        public string SHA1 { get; set; }

        public string Filename { get; set; }

        public long Filesize { get; set; }

        public Version Version { get; set; }
    }

    public class UpdateInfo
    {
        public List<ReleaseEntry> ReleasesToApply { get; set; }

        public string PackageDirectory { get; set; }
    }

    public class UpdateManager : IDisposable
    {
        private const string _UninstallKey = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\";
        private readonly string _ReleasesFolder;
        private readonly string _RootDirectory;
        private readonly string _ApplicationName;
        private Version _CurrentVersion;

        public UpdateManager(string urlOrPath)
        {
            _ReleasesFolder = Uri.TryCreate(urlOrPath, UriKind.Absolute, out var uri) && uri.IsFile ? uri.LocalPath : urlOrPath;
            var program = Assembly.GetEntryAssembly()?.GetName();
            _ApplicationName = program?.Name ?? "app";
            _CurrentVersion = program?.Version ?? new Version(0, 0);
            // The running program sits in its own folder; packages and new versions go beside it.
            _RootDirectory = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// Lists the full packages of the RELEASES file that are newer than the running program.
        /// </summary>
        public Task<UpdateInfo> CheckForUpdate(bool ignoreDeltaUpdates = false)
        {
            var releases = File.ReadAllLines(Path.Combine(_ReleasesFolder, "RELEASES"))
                .Select(line => Regex.Match(line.Trim(), @"^(\S+)\s+(.+-(\d+(?:\.\d+)+)-full\.nupkg)\s+(\d+)$", RegexOptions.IgnoreCase))
                .Where(match => match.Success)
                .Select(match => new ReleaseEntry
                {
                    SHA1 = match.Groups[1].Value,
                    Filename = match.Groups[2].Value,
                    Version = new Version(match.Groups[3].Value),
                    Filesize = long.Parse(match.Groups[4].Value)
                })
                .Where(release => release.Version > _CurrentVersion)
                .ToList();
            return Task.FromResult(new UpdateInfo { ReleasesToApply = releases, PackageDirectory = Path.Combine(_RootDirectory, "packages") });
        }

        /// <summary>
        /// Copies the packages into the package folder and refuses one whose size or SHA1 differs
        /// from its RELEASES line.
        /// </summary>
        public Task DownloadReleases(IEnumerable<ReleaseEntry> releasesToDownload, Action<int> progress = null)
        {
            var packageDirectory = Directory.CreateDirectory(Path.Combine(_RootDirectory, "packages")).FullName;
            foreach (var release in releasesToDownload)
            {
                var target = Path.Combine(packageDirectory, release.Filename);
                File.Copy(Path.Combine(_ReleasesFolder, release.Filename), target, true);
                using (var stream = File.OpenRead(target))
                using (var sha1 = SHA1.Create())
                {
                    var hash = BitConverter.ToString(sha1.ComputeHash(stream)).Replace("-", string.Empty);
                    if (stream.Length != release.Filesize || !string.Equals(hash, release.SHA1, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new InvalidDataException($"The package {release.Filename} does not match its RELEASES entry.");
                    }
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Extracts the newest package into an "app-version" folder beside the running program.
        /// </summary>
        public Task<string> ApplyReleases(UpdateInfo updateInfo, Action<int> progress = null)
        {
            var newest = updateInfo.ReleasesToApply.OrderByDescending(r => r.Version).First();
            var appDirectory = Path.Combine(_RootDirectory, "app-" + newest.Version);
            if (!Directory.Exists(appDirectory))
            {
                ZipFile.ExtractToDirectory(Path.Combine(updateInfo.PackageDirectory, newest.Filename), appDirectory);
            }

            _CurrentVersion = newest.Version;

            return Task.FromResult(appDirectory);
        }

        public void RemoveUninstallerRegistryEntry()
        {
            Registry.CurrentUser.DeleteSubKeyTree(_UninstallKey + _ApplicationName, false);
        }

        /// <summary>
        /// Records the installed version, the applied one after ApplyReleases.
        /// </summary>
        public Task CreateUninstallerRegistryEntry()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(_UninstallKey + _ApplicationName))
            {
                key.SetValue("DisplayVersion", _CurrentVersion.ToString());
            }

            return Task.CompletedTask;
        }

        public void Dispose()
        {
        }
    }
}
