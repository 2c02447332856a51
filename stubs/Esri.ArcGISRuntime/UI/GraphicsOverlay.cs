/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: a layer of graphics
 * above the map, with its labelling rules, and the ordered list of a view's overlays. Nothing is
 * drawn.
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

    public IList<Graphic> Graphics { get; } = new ObservableCollection<Graphic>();
}

public class GraphicsOverlayCollection : ObservableCollection<GraphicsOverlay>
{
}
