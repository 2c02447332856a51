/*
 * The plain ILocation that sources and converters fill with an object initializer. Being a record,
 * two readings with the same values are equal, which is how repeated readings are recognised.
 */
namespace Pelravel.Responder.Infrastructure.LocationServices.Location;

public record GeoLocation : ILocation
{
    public DateTimeOffset CaptureTime { get; init; }

    public GeoCoordinate GeoCoordinate { get; init; }

    public PositionSource Source { get; init; }

    public float? Speed { get; init; }

    public float? Altitude { get; init; }

    public float? Direction { get; init; }

    public float? HorizontalAccuracy { get; init; }

    public float? HorizontalConfidence { get; init; }

    public bool IsLastKnown { get; init; }
}
