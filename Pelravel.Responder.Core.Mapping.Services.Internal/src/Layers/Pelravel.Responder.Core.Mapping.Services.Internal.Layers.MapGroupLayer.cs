/*
 * Wraps an ArcGIS group layer together with its already-wrapped child layers so it can be listed
 * and sorted beside single layers. Legend availability rolls up from the children, and the ArcGIS
 * visibility mode is translated into the app's own visibility enum.
 */
using Esri.ArcGISRuntime.Mapping;
using Pelravel.Responder.Core.Mapping.Services.Layers;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Layers;

public class MapGroupLayer : IMapGroupLayer
{
    public MapGroupLayer(GroupLayer groupLayer, IList<IMapLayer> childLayers, int order, bool hasLegendInfo)
    {
        ArcGisLayer = groupLayer;
        Layers = childLayers;
        Order = order;
        // The group counts as having a legend if it has one itself or if any child does.
        HasLegendInfo = hasLegendInfo || childLayers.Any(x => x.HasLegendInfo);
        GroupVisibility = ConvertGroupVisibility(groupLayer.VisibilityMode);
    }

    public GroupLayer ArcGisLayer { get; }

    public IEnumerable<IMapLayer> Layers { get; }

    public MapGroupVisibility GroupVisibility { get; }

    public string Id => ArcGisLayer.Id;

    public string? Name => ArcGisLayer.Name;

    public string? Label => ArcGisLayer.Name;

    public double Order { get; }

    public bool IsVisible => ArcGisLayer.IsVisible;

    public bool IsSupported => true;

    public double Opacity => ArcGisLayer.Opacity;

    public double? MaxScale => ArcGisLayer.MaxScale;

    public double? MinScale => ArcGisLayer.MinScale;

    public bool HasLegendInfo { get; }

    public int CompareTo(IMapLayer? other)
    {
        var comparison = Order.CompareTo(other!.Order);
        // Sorts by order, then by ordinal name. Example: two layers with order 2 named "Roads" and
        // "roads" sort "Roads" first, because 'R' is below 'r'.
        return comparison != 0 ? comparison : string.CompareOrdinal(Name, other.Name);
    }

    /// <summary>
    /// Inherited maps to `AllVisible` and Exclusive maps to `Exclusive`. Every other mode falls to
    /// `Independent`.
    /// </summary>
    private static MapGroupVisibility ConvertGroupVisibility(GroupVisibilityMode groupVisibilityMode) => groupVisibilityMode switch
    {
        GroupVisibilityMode.Inherited => MapGroupVisibility.AllVisible,
        GroupVisibilityMode.Exclusive => MapGroupVisibility.Exclusive,
        _ => MapGroupVisibility.Independent
    };
}
