/*
 * What a request for the current location returns when no fresh position arrives in time.
 */
namespace Pelravel.Responder.Infrastructure.LocationServices.Service;

public enum TimeoutBehavior
{
    /// <summary>
    /// Return null.
    /// </summary>
    DefaultLocation,
    /// <summary>
    /// Return the last known location, whatever its age.
    /// </summary>
    ReturnLastKnown,
    ConditionalReturnLastKnown,
    /// <summary>
    /// Throw a TimeoutException.
    /// </summary>
    ThrowException
}
