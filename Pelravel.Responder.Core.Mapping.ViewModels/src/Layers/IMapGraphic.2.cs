using System;
using JetBrains.Annotations;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Layers;

/// <summary>
/// Provides access to the data and view model associated with a graphic in an <see cref="IMapGraphicsLayer"/>.
/// </summary>
/// <remarks>
/// <note>All members of this interface are thread-safe.</note>
/// </remarks>
public interface IMapGraphic
{
    /// <summary>
    /// Raised when
    /// <see cref="IMapGraphicViewModel.IsSelected">the selected state of the associated view model has changed</see>.
    /// </summary>
    /// <remarks>
    /// The handler of this event is invoked in the thread context of the map-graphic view model's layer controller.
    /// </remarks>
    event EventHandler? SelectedChanged;

    /// <summary>
    /// Raised when the
    /// <see cref="IMapGraphicViewModel.IsVisible">visible state of the associated view model has changed</see>.
    /// </summary>
    /// <remarks>
    /// The handler of this event is invoked in the thread context of the map-graphic view model's layer controller.
    /// </remarks>
    event EventHandler? VisibilityChanged;

    /// <summary>
    /// Gets the layer that this graphic belongs to.
    /// </summary>
    IMapGraphicsLayer Layer { get; }

    /// <summary>
    /// Gets the unique identifier of the graphic.
    /// </summary>
    string Id { get; }

    /// <summary>
    /// Gets or sets some arbitrary text that is displayed along with the graphic.
    /// </summary>
    string? Label { get; set; }

    /// <summary>
    /// Gets or sets the geographic location at which the graphic is to be displayed.
    /// </summary>
    GeoCoordinate? Location { get; set; }

    /// <summary>
    /// Gets or sets the definition of the icon displayed for the graphic.
    /// </summary>
    IMapIconDefinition IconDefinition { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the graphic is selectable.
    /// </summary>
    /// <remarks>
    /// When the <see cref="IsVisible">graphic is visible</see>, it can be
    /// <see cref="IsSelected">selected or deselected</see>. If the graphic is not <see cref="IsSelectable">selectable</see>,
    /// attempts to select it are ignored.
    /// </remarks>
    bool IsSelectable { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the graphic is selected.
    /// </summary>
    /// <remarks>
    /// Setting the selected state while the graphic is either not <see cref="IsSelectable">selectable</see> or not
    /// <see cref="IsVisible">visible</see> has no effect.
    /// </remarks>
    bool IsSelected { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the graphic or any of its descendants are visible.
    /// </summary>
    /// <remarks>
    /// A graphic that is not visible cannot be <see cref="IsSelectable">selectable</see> or <see cref="IsSelected">selected</see>.
    /// </remarks>
    bool IsVisible { get; set; }

    /// <summary>
    /// Gets or sets the Z-Index, or overlay position, of the graphic.
    /// </summary>
    /// <remarks>
    /// Graphics with higher Z-Indexes are drawn on top of those with lower values. Graphics that are
    /// <see cref="IsVisible">not visible</see> do not participate in the Z-ordering of the graphics in a layer.
    /// </remarks>
    int ZIndex { get; set; }
}
