/*
 * A view model over one IMapGraphic that exposes its id, label, location, icon and visibility.
 * IsSelected cannot be set, so selection goes through UnSelect or SelectAndPan. The view model
 * must be destroyed when it is no longer needed.
 */
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Layers;

public interface IMapGraphicViewModel : IDestructible
{
    string Id { get; }

    string Label { get; set; }

    IMapGraphic Graphic { get; }

    GeoCoordinate? Location { get; set; }

    IMapIconDefinition IconDefinition { get; set; }

    bool IsSelected { get; }

    bool IsVisible { get; set; }

    void UnSelect();

    void SelectAndPan();
}
