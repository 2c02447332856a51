/*
 * Configuration holder with one settable base URL string.
 */
namespace Pelravel.Responder.Core.LocationServices.Internal.Context;

public class LocationSettings
{
    public string BaseUrl { get; set; }
}
