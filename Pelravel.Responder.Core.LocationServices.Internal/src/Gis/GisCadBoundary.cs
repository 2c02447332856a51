using Pelravel.Responder.Core.GatewayClients.Generated.Location;
using Pelravel.Responder.Core.LocationServices.Gis;

namespace Pelravel.Responder.Core.LocationServices.Internal.Gis;

/// <inheritdoc cref="IGisCadBoundary" />
public class GisCadBoundary : IGisCadBoundary
{
    /// <summary>
    /// Constructs a CAD boundary
    /// </summary>
    /// <param name="cadBoundary">CAD boundary data returned from gateway</param>
    public GisCadBoundary(CADBoundary cadBoundary)
    {
        AreaKey = cadBoundary.AreaKey;
        SectorKey = cadBoundary.SectorKey;
        BeatKey = cadBoundary.BeatKey;
    }

    /// <inheritdoc />
    public string? AreaKey { get; init; }

    /// <inheritdoc />
    public string? SectorKey { get; init; }

    /// <inheritdoc />
    public string? BeatKey { get; init; }
}
