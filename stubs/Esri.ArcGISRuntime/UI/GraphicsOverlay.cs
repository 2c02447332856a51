/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: a layer of graphics
 * above the map, with its labelling rules, its graphics, and the ordered list of a view's overlays.
 * Nothing is drawn.
 */
using System.Collections.ObjectModel;
using Esri.ArcGISRuntime.Mapping;

namespace Esri.ArcGISRuntime.UI;

public class GraphicsOverlay
{
    public string? Id { get; set; }

    public bool IsVisible { get; set; } = true;

    public bool LabelsEnabled { get; set; }

    public IList<LabelDefinition> LabelDefinitions { get; } = new List<LabelDefinition>();

    public GraphicCollection Graphics { get; } = new();
}

public class GraphicCollection : ObservableCollection<Graphic>
{
    public void AddRange(IEnumerable<Graphic> graphics)
    {
        foreach (var graphic in graphics)
        {
            Add(graphic);
        }
    }
}

public class GraphicsOverlayCollection : ObservableCollection<GraphicsOverlay>
{
}
