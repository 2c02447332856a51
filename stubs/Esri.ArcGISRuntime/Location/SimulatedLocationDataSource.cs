/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: a source that drives
 * along a line. While started it reports one position a second (times the iteration rate), each
 * the parameters' speed further along the line (distances measured over the Earth), heading along
 * the current segment, until the end of the line is reached.
 */
using Esri.ArcGISRuntime.Geometry;

namespace Esri.ArcGISRuntime.Location;

public class SimulatedLocationDataSource : LocationDataSource
{
    private static readonly TimeSpan s_interval = TimeSpan.FromSeconds(1);
    private IReadOnlyList<Location> _locations = [];
    private CancellationTokenSource? _running;

    public IReadOnlyList<Location> Locations => _locations;

    /// <summary>
    /// The index in <see cref="Locations"/> of the last position reported, or null before the first.
    /// </summary>
    public int? CurrentLocationIndex { get; private set; }

    /// <summary>
    /// Positions reported per second.
    /// </summary>
    public double IterationRate { get; set; } = 1;

    public void SetLocationsWithPolyline(Polyline polyline, SimulationParameters parameters)
    {
        var points = polyline.Parts.SelectMany(x => x.Points).ToList();
        var step = parameters.Velocity * s_interval.TotalSeconds;
        var locations = new List<Location>();
        double travelled = 0;
        double segmentStart = 0;
        for (var i = 0; i + 1 < points.Count; i++)
        {
            var segment = GeometryEngine.DistanceGeodetic(points[i], points[i + 1], LinearUnits.Meters,
                AngularUnits.Degrees, GeodeticCurveType.Geodesic);
            for (; travelled <= segmentStart + segment.Distance; travelled += step)
            {
                var fraction = segment.Distance > 0 ? (travelled - segmentStart) / segment.Distance : 0;
                var position = new MapPoint(points[i].X + fraction * (points[i + 1].X - points[i].X),
                    points[i].Y + fraction * (points[i + 1].Y - points[i].Y), polyline.SpatialReference);
                locations.Add(new Location(position, parameters.HorizontalAccuracy, parameters.Velocity,
                    (segment.Azimuth1 + 360) % 360, false));
            }

            segmentStart += segment.Distance;
        }

        _locations = locations;
        CurrentLocationIndex = null;
    }

    protected override Task OnStartAsync()
    {
        _running = new CancellationTokenSource();
        _ = DriveAsync(_locations, _running.Token);
        return Task.CompletedTask;
    }

    protected override Task OnStopAsync()
    {
        _running?.Cancel();
        _running = null;
        return Task.CompletedTask;
    }

    private async Task DriveAsync(IReadOnlyList<Location> locations, CancellationToken cancellationToken)
    {
        try
        {
            for (var i = 0; i < locations.Count; i++)
            {
                CurrentLocationIndex = i;
                UpdateLocation(locations[i]);
                await Task.Delay(s_interval / IterationRate, cancellationToken);
            }
        }
        catch (OperationCanceledException)
        {
        }
    }
}

/// <summary>
/// How a simulated source drives: its speed in metres per second and the accuracy it reports.
/// </summary>
public class SimulationParameters
{
    internal double Velocity => 10;

    internal double HorizontalAccuracy => 0;
}
