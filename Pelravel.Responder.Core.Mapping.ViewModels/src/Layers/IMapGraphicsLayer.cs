/*
 * A named group of graphics that can be shown or hidden and shares one label definition. Every
 * AddGraphic argument is optional, so the label, icon and location can be set later on the
 * returned graphic. RemoveGraphic takes that same returned object back.
 */
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Layers;

public interface IMapGraphicsLayer
{
    event EventHandler SelectionChanged;

    string Id { get; }

    string Name { get; }

    IMapLabelDefinition LabelDefinition { get; }

    IReadOnlyCollection<IMapGraphic> SelectedGraphics { get; }

    bool IsVisible { get; set; }

    IMapGraphic AddGraphic(
        string label = null,
        IMapIconDefinition iconDefinition = null,
        GeoCoordinate? location = null);

    void RemoveGraphic(IMapGraphic graphic);
}
