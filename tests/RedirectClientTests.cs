/*
 * Checks that the link client fills only the first format when no language is given, and otherwise
 * fills the second format with the URL-escaped language, so de&x becomes de%26x.
 */
using MiveTra.DigitalFactory.Redirect.Client;
using Xunit;

namespace MiveTra.DigitalFactory.FileWatcher.Tests
{
    public class RedirectClientTests
    {
        [Fact]
        public void LinksArePlainWithoutLanguageAndCarryTheEscapedLanguage()
        {
            var links = new common("https://links.test/{0}", "https://links.test/{0}?lang={1}");

            Assert.Equal("https://links.test/file_watcher", links.Getfile_watcher(null));
            Assert.Equal("https://links.test/file_watcher?lang=de%26x", links.Getfile_watcher("de&x"));
        }
    }
}
