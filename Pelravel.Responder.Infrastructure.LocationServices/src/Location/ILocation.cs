/*
 * One position reading: where, when, from which kind of source, and the optional movement and
 * accuracy figures that came with it.
 */
namespace Pelravel.Responder.Infrastructure.LocationServices.Location;

public interface ILocation
{
    DateTimeOffset CaptureTime { get; }

    GeoCoordinate GeoCoordinate { get; }

    PositionSource Source { get; }

    /// <summary>
    /// Metres per second.
    /// </summary>
    float? Speed { get; }

    float? Altitude { get; }

    /// <summary>
    /// Degrees clockwise from true north.
    /// </summary>
    float? Direction { get; }

    /// <summary>
    /// Metres.
    /// </summary>
    float? HorizontalAccuracy { get; }

    float? HorizontalConfidence { get; }

    bool IsLastKnown { get; }
}
