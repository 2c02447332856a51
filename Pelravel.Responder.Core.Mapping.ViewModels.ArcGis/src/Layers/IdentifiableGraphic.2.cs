/*
 * Map graphic that carries a fixed string identifier set at construction, and a selectable flag
 * that starts out true.
 */
using Esri.ArcGISRuntime.UI;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers;

public class IdentifiableGraphic: Graphic
{
    public IdentifiableGraphic(string id)
    {
        Id = id;
        IsSelectable = true;
    }
    
    public string Id { get; }
    public bool IsSelectable { get; set; }
}
