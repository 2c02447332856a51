using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Core.LocationServices.Internal.Logging;

/// <summary>
/// Extensions for (<see cref="ILogScope" />) log scopes
/// </summary>
public static class ILogScopeExtensions
{
    /// <summary>
    /// Adds location update event to log scope.
    /// </summary>
    /// <param name="scope">Scope to which update event will be logged under</param>
    /// <param name="updateEvent">Update event under which operation will be logged</param>
    /// <returns>Log scope updated with new event</returns>
    public static ILogScope AddUpdateEvent(this ILogScope scope, UpdateEvent updateEvent)
    {
        return scope.AddProperty("updateEvent", updateEvent);
    }
}
