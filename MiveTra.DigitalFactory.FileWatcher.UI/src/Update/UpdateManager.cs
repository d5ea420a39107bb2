/*
 * Checks the configured install URL for new releases with Squirrel and installs them only after
 * each downloaded package passes a signature check. TryUpdate does nothing when auto-update is
 * off, and only logs a warning when the URL is empty. Otherwise it checks, downloads, verifies
 * every package through CheckValidPackageSignatureIssuer, and applies the releases. Errors are
 * logged rather than passed to the caller.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Squirrel;
using X509Certificate = System.Security.Cryptography.X509Certificates.X509Certificate;
namespace MiveTra.DigitalFactory.FileWatcher.UI.Update
{
    /// <summary>
    /// Class <c>UpdateManager</c> is responsible for retrieving and checking
    /// packages from the installer url. It uses Squirrel under the hood.
    /// </summary>
    public class UpdateManager
    {
        private readonly bool _AutoUpdateEnabled;
        private readonly string _InstallUrl;
        private ILogger<UpdateManager> _logger;
        /// <summary>
        /// Text that the signer's certificate subject must contain for a package to be accepted.
        /// </summary>
        private readonly string _SigningCN = "CN=MiveTra AG";

        public UpdateManager(ILogger<UpdateManager> logger, UpdateSettings updateSettings)
        {
            _logger = logger;
            _AutoUpdateEnabled = updateSettings.AutoUpdateEnabled;
            _InstallUrl = updateSettings.InstallUrl;
        }

        public async Task TryUpdate()
        {
            if (_AutoUpdateEnabled)
            {
                if (string.IsNullOrEmpty(_InstallUrl))
                {
                    _logger.LogWarning("No installUrl found.");
                }
                else
                {
                    try
                    {
                        using (var mgr = new Squirrel.UpdateManager(_InstallUrl))
                        {
                            // ConfigureAwait(false) lets the rest of the method continue off the
                            // caller's synchronization context.
                            var updates = await mgr.CheckForUpdate(true).ConfigureAwait(false);

                            // With nothing pending, no download, signature check or registry
                            // change takes place.
                            if (updates.ReleasesToApply.Any())
                            {
                                await mgr.DownloadReleases(updates.ReleasesToApply).ConfigureAwait(false);

                                // Every release to apply has its signature checked, e.g. with
                                // 1.2.0 and 1.3.0 pending, both packages are opened.
                                if (updates.ReleasesToApply.All(r => CheckValidPackageSignatureIssuer(Path.Combine(updates.PackageDirectory, r.Filename))))
                                {
                                    // The uninstaller registry entry is removed before applying
                                    // and written again afterwards, also when applying fails, so
                                    // the entry follows the version that is installed.
                                    mgr.RemoveUninstallerRegistryEntry();
                                    try
                                    {
                                        await mgr.ApplyReleases(updates).ConfigureAwait(false);
                                    }
                                    finally
                                    {
                                        await mgr.CreateUninstallerRegistryEntry();
                                    }
                                }
                                else
                                {
                                    // When any package fails the check, nothing is applied and the
                                    // uninstaller entry is left untouched.
                                    _logger.LogError("Update package has no valid signature.");
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Catches failures from checking, downloading, applying and recreating the
                        // uninstaller entry alike, so they end up only in the log.
                        _logger.LogError(e, "Could not retrieve update information.");
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the main executable inside the package archive carries a
        /// certificate whose chain builds under the policy set below and whose subject contains
        /// _SigningCN. Any exception, including a missing executable entry, yields false.
        /// </summary>
        private bool CheckValidPackageSignatureIssuer(string packagePath)
        {
            string mainModuleExeName = "FENTAVAN File Agent.exe";
            // One fixed file name beside the package is reused and overwritten for each package
            // checked.
            string tempFile = Path.Combine(Path.GetDirectoryName(packagePath), "temp.exe");
            bool signatureValid = false;

            try
            {
                using (var archive = ZipFile.Open(packagePath, ZipArchiveMode.Read))
                {
                    // FirstOrDefault gives null when the archive has no such entry, and extracting
                    // from it throws into the catch below.
                    archive.Entries.FirstOrDefault(e => string.Equals(e.Name, mainModuleExeName, StringComparison.OrdinalIgnoreCase)).ExtractToFile(tempFile, true);

                    using (var signingCertificate = X509Certificate.CreateFromSignedFile(tempFile))
                    using (var signer = new X509Certificate2(signingCertificate))
                    using (var chain = new X509Chain())
                    {
                        // Revocation is checked for every certificate in the chain except the
                        // root.
                        chain.ChainPolicy.RevocationFlag = X509RevocationFlag.ExcludeRoot;
                        chain.ChainPolicy.ApplicationPolicy.Add(new System.Security.Cryptography.Oid("1.3.6.1.5.5.7.3.3"));
                        // The subject test is a case-insensitive substring match, so the CN only
                        // has to appear somewhere in the subject.
                        signatureValid = chain.Build(signer) && signer.Subject.IndexOf(_SigningCN, StringComparison.OrdinalIgnoreCase) >= 0;
                    }
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to verify signature.");
            }

            // Placed after the catch so the extracted copy is removed whether verification
            // succeeded or failed.
            File.Delete(tempFile);
            return signatureValid;
        }
    }
}
