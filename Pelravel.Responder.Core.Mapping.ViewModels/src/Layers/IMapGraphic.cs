/*
 * Describes one marker in a graphics layer: its id, label, optional location, icon and drawing
 * order, with events for changes in selection and visibility. IsSelected has no setter, so callers
 * change selection elsewhere, for example through IMapGraphicsLayerController.UpdateSelected.
 */
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Layers;

public interface IMapGraphic
{
    event EventHandler SelectedChanged;

    event EventHandler VisibilityChanged;

    IMapGraphicsLayer Layer { get; }

    string Id { get; }

    string Label { get; set; }

    GeoCoordinate? Location { get; set; }

    IMapIconDefinition IconDefinition { get; set; }

    bool IsSelectable { get; set; }

    bool IsSelected { get; }

    bool IsVisible { get; set; }

    int ZIndex { get; set; }
}
