/*
 * Logger provider that hands itself out as every logger, enables all levels, ignores scopes and
 * queues each formatted message, thread-safely, for tests to read.
 */
namespace FendaVia.Em2s.Tests;

using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;

public sealed class RecordingLoggerProvider : ILoggerProvider, ILogger
{
    public ConcurrentQueue<string> Messages { get; } = new();

    public ILogger CreateLogger(string categoryName) => this;

    public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;

    public bool IsEnabled(LogLevel logLevel) => true;

    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
    {
        // Keeps only the formatted text; the level, event id and category are dropped.
        Messages.Enqueue(formatter(state, exception));
    }

    public void Dispose()
    {
    }
}
