/*
 * Supplies helpers shared by the other test files. One is a ClientServicesFactory built on a named
 * HttpClient aimed at a local base address. The other is a base class that gives each test its own
 * temp folder.
 */
using System;
using System.IO;
using System.Net.Http;
using Microsoft.Extensions.DependencyInjection;
using MiveTra.DigitalFactory.FileWatcher.Logic;

namespace MiveTra.DigitalFactory.FileWatcher.Tests
{
    /// <summary>The real ClientServicesFactory, talking to the gateway stand-in, and a temp folder per test.</summary>
    internal static class Gateway
    {
        /// <summary>
        /// Builds a service provider only to obtain an IHttpClientFactory with the named client
        /// configured; the last argument is passed as given.
        /// </summary>
        public static ClientServicesFactory Factory() => new ClientServicesFactory(
            new ServiceCollection().AddHttpClient("ApiGatewayClient", c => c.BaseAddress = new Uri("http://localhost/"))
                .Services.BuildServiceProvider().GetRequiredService<IHttpClientFactory>(), "fileagent");
    }

    public abstract class TempFolderTest : IDisposable
    {
        /// <summary>
        /// A fresh GUID-named folder per test instance. xUnit creates one instance per test and
        /// calls Dispose afterwards, which deletes the folder recursively.
        /// </summary>
        protected readonly string Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public void Dispose() => Directory.Delete(Dir, true);
    }
}
