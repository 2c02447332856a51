/*
 * Pairs an HDOP value with the time it applies to.
 */
namespace Pelravel.Responder.Infrastructure.LocationServices.Internal.Service.Models;

public struct HdopInformation
{
    public DateTimeOffset DateTime { get; init; }
    public double Hdop { get; init; }
}
