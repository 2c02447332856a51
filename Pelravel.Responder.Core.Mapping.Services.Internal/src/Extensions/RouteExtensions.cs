/*
 * Builds a new empty polyline in Web Mercator on every access, so callers never share one
 * instance.
 */
using System;
using Esri.ArcGISRuntime.Geometry;
using Pelravel.Responder.Core.Mapping.Services.Routing;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Extensions;

public static partial class RouteExtensions
{
    public static Polyline EmptyLine => new Polyline(Array.Empty<MapPoint>(), SpatialReferences.WebMercator);
}
