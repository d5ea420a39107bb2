/*
 * An ILogger of T that keeps every formatted message in Messages so tests can assert on the text;
 * every level counts as enabled and scopes are ignored.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;

namespace MiveTra.DigitalFactory.FileWatcher.Tests
{
    /// <summary>
    /// Keeps the messages that the code under test logs.
    /// </summary>
    public class TestLogger<T> : ILogger<T>
    {
        public List<string> Messages { get; } = new List<string>();

        public IDisposable BeginScope<TState>(TState state) => null;

        public bool IsEnabled(LogLevel logLevel) => true;

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            // The formatter runs at once, so Messages holds the final strings; the level, event id
            // and exception are not kept.
            Messages.Add(formatter(state, exception));
        }
    }
}
