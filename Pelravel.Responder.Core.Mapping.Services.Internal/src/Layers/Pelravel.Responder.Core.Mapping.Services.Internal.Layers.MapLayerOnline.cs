/*
 * Wraps one layer definition from the online layer configuration for display. All of its values
 * come from the DTO. `IsSupported` is decided by whoever creates it and marks layers the map
 * cannot show. Equality and hashing follow the wrapped DTO.
 */
using Pelravel.Responder.Core.Mapping.Services.Internal.Generated.UwmConfig;
using Pelravel.Responder.Core.Mapping.Services.Layers;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Layers;

public class MapLayerOnline : IMapLayerOnline, IEquatable<MapLayerOnline>
{
    public MapLayerOnline(LayerDto layerDto, bool isSupported)
    {
        LayerSpec = layerDto;
        // Set by `OnlineMapLayerManager.IsSupportedLayer`. It is passed in, not derived here.
        IsSupported = isSupported;
    }

    public bool IsSupported { get; }

    public LayerDto LayerSpec { get; }

    public string Id => LayerSpec.Id;

    public string Name => LayerSpec.Name;

    /// <summary>
    /// Uses the DTO's runtime type name. Example: a `WmtsLayerDto` named "Imagery" gives "Imagery
    /// (WmtsLayerDto)".
    /// </summary>
    public string? Label => Name + " (" + LayerSpec.GetType().Name + ")";
    
    public double Order => LayerSpec.Order;

    public bool IsVisible => LayerSpec.IsVisible;
    
    public bool IsHiddenInWidget => LayerSpec.IsHiddenInWidget;

    public double Opacity => LayerSpec.Opacity;

    public double? MaxScale => LayerSpec.MaxScale;

    public double? MinScale => LayerSpec.MinScale;

    /// <summary>
    /// Online layers never report legend information.
    /// </summary>
    public bool HasLegendInfo => false;

    public bool Equals(MapLayerOnline? other)
    {
        return Equals(LayerSpec, other?.LayerSpec);
    }

    public override bool Equals(object? obj)
    {
        if (obj is null) return false;
        if (ReferenceEquals(this, obj)) return true;
        if (obj.GetType() != GetType()) return false;
        return Equals((MapLayerOnline)obj);
    }

    public override int GetHashCode()
    {
        return LayerSpec?.GetHashCode() ?? 0;
    }

    public int CompareTo(IMapLayer? other)
    {
        var comparison = Order.CompareTo(other!.Order);
        // Orders by the DTO's order value, then by ordinal name, the same rule the other layer
        // wrappers use.
        return comparison != 0 ? comparison : string.CompareOrdinal(Name, other.Name);
    }
}
