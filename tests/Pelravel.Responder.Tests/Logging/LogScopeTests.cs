/*
 * Tests the logging scope extensions and the logging service as AddLoggingInfrastructureComponents
 * registers them, reading every written entry through ScopeCaptureProvider, which records its
 * level and the merged properties of the open scopes. A scope may open an ambient trace id that
 * TraceIdManager exposes and that disposing the outermost scope clears, while nested scopes keep
 * it. The operation helpers tag only their own entry. The last test swaps Serilog's static logger,
 * which is why the class joins a shared test collection.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Logging.Trace;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Xunit;

namespace Pelravel.Responder.Tests.Logging;

/// <summary>
/// xUnit runs the tests of one collection one after another, so the swap of Serilog's static
/// Log.Logger cannot run alongside other tests in this collection.
/// </summary>
[Collection("Serilog's static logger")]
public class LogScopeTests
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so Entries holds only the current test's
    /// entries and Single() finds the one entry written.
    /// </summary>
    private readonly ScopeCaptureProvider _capture = new();
    private readonly ServiceProvider _services;
    private readonly Microsoft.Extensions.Logging.ILogger _logger;

    public LogScopeTests()
    {
        _services = new ServiceCollection()
            .AddLogging(builder => builder.AddProvider(_capture))
            .AddLoggingInfrastructureComponents()
            .BuildServiceProvider();
        _logger = _services.GetRequiredService<ILogger<LogScopeTests>>();
    }

    [Fact]
    public void NewScope_GivesTheFlowATraceIdAndClearsItWhenDisposed()
    {
        string? traceId;
        // The trace id is read inside the scope because disposing the scope sets
        // TraceIdManager.TraceId back to null.
        using (_logger.NewScope(s => s.OperationCategory(OperationCategory.Comms)))
        {
            traceId = TraceIdManager.TraceId;
            _logger.LogInformation("inside");
        }

        var properties = _capture.Entries.Single().Properties;
        Assert.NotNull(traceId);
        Assert.Equal(traceId, properties["traceId"]);
        Assert.Equal(OperationCategory.Comms, properties["operationCategory"]);
        Assert.Null(TraceIdManager.TraceId);
    }

    [Fact]
    public void NestedScope_LeavesTheOuterScopesTraceIdInPlace()
    {
        using (_logger.NewScope(s => s.AddProperty("outer", 1)))
        {
            // The inner scope adds its own property but keeps this id, so the entry written inside
            // it carries the outer id.
            var outerTraceId = TraceIdManager.TraceId;
            using (_logger.NewScope(s => s.AddProperty("inner", 2)))
            {
                _logger.LogInformation("inner");
            }

            Assert.Equal(outerTraceId, TraceIdManager.TraceId);
            Assert.Equal(outerTraceId, _capture.Entries.Single().Properties["traceId"]);
        }

        Assert.Null(TraceIdManager.TraceId);
    }

    [Fact]
    public void NewScope_WithoutEnsureTraceId_CreatesNoTraceId()
    {
        using (_logger.NewScope(s => s.EventType("Poll"), ensureTraceId: false))
        {
            Assert.Null(TraceIdManager.TraceId);
            _logger.LogInformation("inside");
        }

        Assert.False(_capture.Entries.Single().Properties.ContainsKey("traceId"));
    }

    [Fact]
    public void NewScope_RejectsAKeySetTwiceAndNullArguments()
    {
        // Item followed by ItemTypeName counts as one key set twice, and NewScope throws on that
        // call itself.
        Assert.Throws<ArgumentException>(() => _logger.NewScope(s => s.Item(ItemType.Note, "1").ItemTypeName("Note")));
        Assert.Throws<ArgumentNullException>(() => _logger.NewScope(null!));
        Assert.Throws<ArgumentNullException>(() => ((Microsoft.Extensions.Logging.ILogger)null!).NewScope(_ => { }));
    }

    [Fact]
    public void OperationHelpers_TagOnlyTheirOwnEntry()
    {
        // The four entries line up with these four calls in order, and the empty properties of the
        // last show that no helper leaves a scope or trace id open.
        _logger.LogStartOperation("start {Id}", 1);
        _logger.LogEndOperationSuccess("done");
        _logger.LogEndOperationFailure(new InvalidOperationException(), "failed");
        _logger.LogInformation("after");

        var entries = _capture.Entries;
        Assert.Equal((LogLevel.Information, "StartOperation"), (entries[0].Level, entries[0].Properties["eventType"]));
        Assert.Equal("Success", entries[1].Properties["operationOutcome"]);
        Assert.Equal((LogLevel.Error, "EndOperation", "Failure"),
            (entries[2].Level, entries[2].Properties["eventType"], entries[2].Properties["operationOutcome"]));
        Assert.Empty(entries[3].Properties);
        Assert.Null(TraceIdManager.TraceId);
    }

    [Fact]
    public void LoggingService_AsRegistered_FlushesAndClosesSerilog()
    {
        var sink = new DisposalSink();
        // Serilog disposes sinks that implement IDisposable when their logger is disposed, so
        // Disposed turns true only if the registered service closes the static logger set here.
        Log.Logger = new LoggerConfiguration().WriteTo.Sink(sink).CreateLogger();

        _services.GetRequiredService<ILoggingService>().FlushAndCloseLogging();

        Assert.True(sink.Disposed);
    }

    private sealed class DisposalSink : ILogEventSink, IDisposable
    {
        public bool Disposed { get; private set; }

        public void Emit(LogEvent logEvent)
        {
        }

        public void Dispose() => Disposed = true;
    }
}
