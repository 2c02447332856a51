/*
 * Wraps one layer configuration DTO as a read-only map layer, passing its fields through unchanged
 * and adding a flag saying whether the layer is supported. Equality and hashing follow the wrapped
 * DTO alone, and sorting orders layers by Order and then by Name.
 */
using System;
using Pelravel.Responder.Core.Mapping.Services.Internal.Generated.UwmConfig;
using Pelravel.Responder.Core.Mapping.Services.Layers;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Layers;

public class MapLayer : IMapLayer, IComparable<IMapLayer>
{
    private readonly bool _isSupported;
    private readonly LayerDto _layerDto;

    public MapLayer(LayerDto layerDto, bool isSupported)
    {
        _layerDto = layerDto;
        _isSupported = isSupported;
    }

    public string Id => _layerDto.Id;

    public string Name => _layerDto.Name;

    public double Order => _layerDto.Order;

    public bool IsVisible => _layerDto.IsVisible;

    public bool IsHiddenInWidget => _layerDto.IsHiddenInWidget;

    public double Opacity => _layerDto.Opacity;

    public double? MaxScale => _layerDto.MaxScale;

    public double? MinScale => _layerDto.MinScale;

    public bool IsSupported => _isSupported;

    public LayerDto LayerSpec => _layerDto;
    

    /// <summary>
    /// Compares only the wrapped DTOs, so two layers with equal DTOs but different supported flags
    /// are equal; two layers that both wrap null are equal too.
    /// </summary>
    protected bool Equals(MapLayer other) => Equals(_layerDto, other._layerDto);

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        if (obj.GetType() != this.GetType()) return false;
        return Equals((MapLayer)obj);
    }

    /// <summary>
    /// A null DTO hashes to 0, which agrees with Equals treating two null-DTO layers as equal.
    /// </summary>
    public override int GetHashCode() => _layerDto?.GetHashCode() ?? 0;

    /// <summary>
    /// Name breaks ties between equal orders; for example, two layers at Order 1.0 named "Roads"
    /// and "Parcels" sort with "Parcels" first because String.Compare returns a positive value for
    /// "Roads".
    /// </summary>
    public int CompareTo(IMapLayer other)
    {
        // Layers with lower order numbers are lower
        var orderComparison = Order.CompareTo(other.Order);
        if (orderComparison != 0)
        {
            return orderComparison;
        }

        // Otherwise, compare by the name
        return String.Compare(Name, other.Name);
    }
}
