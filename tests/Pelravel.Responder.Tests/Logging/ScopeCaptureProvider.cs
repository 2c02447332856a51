using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Tests.Logging;

/// <summary>
/// Logger provider for the tests: records each entry's level with the properties of the scopes
/// open when it was written, as a structured log sink reads them.
/// </summary>
internal sealed class ScopeCaptureProvider : ILoggerProvider, ISupportExternalScope, ILogger
{
    private IExternalScopeProvider _scopes = new LoggerExternalScopeProvider();

    public List<(LogLevel Level, Dictionary<string, object?> Properties)> Entries { get; } = new();

    public ILogger CreateLogger(string categoryName) => this;

    public void SetScopeProvider(IExternalScopeProvider scopeProvider) => _scopes = scopeProvider;

    public IDisposable? BeginScope<TState>(TState state) where TState : notnull => _scopes.Push(state);

    public bool IsEnabled(LogLevel logLevel) => true;

    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception,
        Func<TState, Exception?, string> formatter)
    {
        var properties = new Dictionary<string, object?>();
        _scopes.ForEachScope((scope, props) =>
        {
            if (scope is IEnumerable<KeyValuePair<string, object?>> pairs)
            {
                foreach (var (key, value) in pairs)
                {
                    props[key] = value;
                }
            }
        }, properties);
        Entries.Add((logLevel, properties));
    }

    public void Dispose()
    {
    }
}
