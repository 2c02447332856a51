/*
 * Adds one named property to every log event, with the value its getter reads when the event is
 * written, so a value set after the logger was built (sign-in, device setup) still reaches the logs.
 * An event that already holds the property keeps its own value.
 */
using Serilog.Core;
using Serilog.Events;

namespace Pelravel.Responder.Core.Logging.Internal.Serilog.Enrichers;

public abstract class PropertyEnricher(string propertyName, Func<string?> getValue) : ILogEventEnricher
{
    public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
    {
        logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty(propertyName, getValue()));
    }
}
