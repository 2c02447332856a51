/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: a place a route
 * passes through, with its name, the bearing to arrive on and the side of the road to arrive at.
 */
using Esri.ArcGISRuntime.Geometry;

namespace Esri.ArcGISRuntime.Tasks.NetworkAnalysis;

public class Stop
{
    public Stop(MapPoint point)
    {
        Geometry = point;
    }

    public MapPoint Geometry { get; }

    public string? Name { get; set; }

    public double CurrentBearing { get; set; } = double.NaN;

    public double CurrentBearingTolerance { get; set; } = double.NaN;

    public CurbApproach CurbApproach { get; set; } = CurbApproach.EitherSide;
}

public enum CurbApproach
{
    EitherSide,
    LeftSide,
    RightSide
}
