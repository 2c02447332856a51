/*
 * Builds a Serilog logger with the agency, user and app-session enrichers and collects its events
 * in memory. The test shows that values set in the static logging variables after the logger was
 * built still appear on events. It also shows that a property an event already carries is kept.
 */
using Pelravel.Responder.Core.Logging.Internal.Serilog.Context;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Session;
using Pelravel.Responder.Infrastructure.Logging.Identity;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Xunit;

namespace Pelravel.Responder.Tests.Logging;

/// <summary>
/// The logging variables are static, and every sign-in in the other tests sets and clears them.
/// </summary>
[CollectionDefinition(nameof(LogEnrichmentTests), DisableParallelization = true)]
public class GlobalLoggingVariablesCollection
{
}

/// <summary>
/// Joining this collection, which disables parallelization, keeps the test from running at the same
/// time as tests that set and clear the same static variables.
/// </summary>
[Collection(nameof(LogEnrichmentTests))]
public class LogEnrichmentTests
{
    [Fact]
    public void Enrichers_WriteTheValuesSetAfterTheLoggerWasBuilt_AndKeepAnEventsOwnValue()
    {
        var sink = new CollectingSink();
        using var logger = new LoggerConfiguration()
            .Enrich.WithAgency()
            .Enrich.WithUser()
            .Enrich.WithAppSessionId()
            .WriteTo.Sink(sink)
            .CreateLogger();

        // The finally block clears the user variables even when logging fails, so later tests
        // start without them.
        try
        {
            GlobalLoggingVariables.Agency = "north";
            GlobalLoggingVariables.Username = "officer1";
            logger.Information("signed in");
            // The event's own agency, "south", must survive the enricher's "north".
            logger.ForContext("agency", "south").Information("own agency");
        }
        finally
        {
            GlobalLoggingVariables.ClearUserVariables();
        }

        var signedIn = sink.Events[0].Properties;
        // A scalar string property renders with quotes, so the expected text includes them.
        Assert.Equal("\"north\"", signedIn["agency"].ToString());
        Assert.Equal("\"officer1\"", signedIn["username"].ToString());
        Assert.Equal($"\"{ApplicationSession.SessionId}\"", signedIn["appSessionId"].ToString());
        Assert.Equal("\"south\"", sink.Events[1].Properties["agency"].ToString());
    }

    private sealed class CollectingSink : ILogEventSink
    {
        public List<LogEvent> Events { get; } = [];

        public void Emit(LogEvent logEvent) => Events.Add(logEvent);
    }
}
