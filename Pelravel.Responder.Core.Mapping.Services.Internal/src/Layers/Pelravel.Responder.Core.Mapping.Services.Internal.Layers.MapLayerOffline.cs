/*
 * Wraps a layer from a loaded offline map. Its sort order is the position it was given and its
 * label marks it as offline. Display properties are read live from the ArcGIS layer, and two
 * wrappers are equal when they wrap equal ArcGIS layers.
 */
using Esri.ArcGISRuntime.Mapping;
using Pelravel.Responder.Core.Mapping.Services.Layers;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Layers;

public class MapLayerOffline : IMapLayerOffline, IEquatable<MapLayerOffline>
{
    /// <summary>
    /// Position supplied by the creator. It is exposed as `Order`, so offline layers sort by this
    /// index.
    /// </summary>
    private readonly int _index;

    public MapLayerOffline(Layer arcGisLayer, int index, bool hasLegendInfo)
    {
        _index = index;
        HasLegendInfo = hasLegendInfo;
        ArcGisLayer = arcGisLayer;
    }

    public Layer ArcGisLayer { get; }

    public string? Id => ArcGisLayer.Id;

    public string? Name => ArcGisLayer.Name;

    /// <summary>
    /// Example: a layer named "Hydrants" is labelled "Hydrants (Offline)". A null name gives "
    /// (Offline)".
    /// </summary>
    public string? Label => Name + " (Offline)";

    public double Order => _index;

    public bool IsVisible => ArcGisLayer.IsVisible;

    public bool IsSupported => true;

    public double Opacity => ArcGisLayer.Opacity;

    public double? MaxScale => ArcGisLayer.MaxScale;

    public double? MinScale => ArcGisLayer.MinScale;

    public bool HasLegendInfo { get; }

    public int CompareTo(IMapLayer? other)
    {
        var comparison = Order.CompareTo(other!.Order);
        return comparison != 0 ? comparison : string.CompareOrdinal(Name, other.Name);
    }

    public bool Equals(MapLayerOffline? other)
    {
        if (other == null)
            return false;

        if (ReferenceEquals(this, other))
            return true;

        // Equality follows the wrapped ArcGIS layer, not the wrapper, which matches `GetHashCode`.
        return Equals(ArcGisLayer, other.ArcGisLayer);
    }

    public override bool Equals(object? obj)
    {
        if (obj == null)
            return false;

        if (ReferenceEquals(this, obj))
            return true;

        // Requires the exact same runtime type, so a subclass instance is never equal to a base
        // instance.
        if (obj.GetType() != GetType())
            return false;

        return Equals((MapLayerOffline)obj);
    }

    public override int GetHashCode()
        => ArcGisLayer?.GetHashCode() ?? 0;
}
