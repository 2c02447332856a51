using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Layers;

/// <summary>
/// Provides access to the data and actions for a graphic that is displayed in an <see cref="IMapGraphicsLayer"/>.
/// </summary>
/// <remarks>
/// <note>All members of this interface are thread-safe.</note>
/// </remarks>
public interface IMapGraphicViewModel : IDestructible
{
    /// <summary>
    /// Gets the unique identifier of the graphic view model.
    /// </summary>
    /// <remarks>This property is immutable.</remarks>
    string Id { get; }

    /// <summary>
    /// Gets or sets some arbitrary text to appear along with the graphic.
    /// </summary>
    string? Label { get; set; }

    /// <summary>
    /// Provides access to the data and actions for the graphic that is assigned to an <see cref="IMapGraphicsLayer"/>.
    /// </summary>
    /// <remarks> While this value is <see langword="null"/>, this view model is not visible in the layer.</remarks>
    IMapGraphic? Graphic { get; }

    /// <summary>
    /// Gets or sets the geographic location at which the graphic is to be displayed.
    /// </summary>
    GeoCoordinate? Location { get; set; }

    /// <summary>
    /// Gets or sets the definition of the icon displayed for the graphic.
    /// </summary>
    /// <remarks>Setting this property to <see langword="null"/> reverts it to the default icon.</remarks>
    IMapIconDefinition? IconDefinition { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the graphic is selected.
    /// </summary>
    bool IsSelected { get; set; }

    /// <summary>
    /// The graphic view model is visible in the layer.
    /// </summary>
    bool IsVisible { get; set; }
}
