using System.Runtime.CompilerServices;

// The tests reach the watcher's parsing and search-pattern rules and the gateway look-ups.
[assembly: InternalsVisibleTo("MiveTra.DigitalFactory.FileWatcher.Tests")]
