/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: the layers drawn
 * beneath a map's operational layers, built from layers or named by a built-in style.
 */
namespace Esri.ArcGISRuntime.Mapping;

public class Basemap
{
    public Basemap()
    {
    }

    public Basemap(BasemapStyle basemapStyle)
    {
        BasemapStyle = basemapStyle;
    }

    public BasemapStyle? BasemapStyle { get; }

    public LayerCollection BaseLayers { get; } = new();

    /// <summary>
    /// Stops a load in progress; nothing is ever loading here.
    /// </summary>
    public void CancelLoad()
    {
    }

    public Basemap Clone()
    {
        var clone = BasemapStyle is { } style ? new Basemap(style) : new Basemap();
        foreach (var layer in BaseLayers)
        {
            clone.BaseLayers.Add(layer.Clone());
        }

        return clone;
    }
}
