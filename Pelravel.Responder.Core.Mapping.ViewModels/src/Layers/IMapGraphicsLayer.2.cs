using JetBrains.Annotations;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Layers;

/// <summary>
/// Describes a layer in a map view that contains graphics, such as icons or text.
/// </summary>
public interface IMapGraphicsLayer
{
    /// <summary>
    /// Gets the unique identifier for the layer.
    /// </summary>
    string Id { get; }

    /// <summary>
    /// Gets the name of the layer.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets or sets a value indicating whether the layer is visible.
    /// </summary>
    bool IsVisible { get; set; }

    /// <summary>
    /// Creates and adds a new graphic to the layer.
    /// </summary>
    /// <param name="label">An optional label to display along with the graphic.</param>
    /// <param name="iconDefinition">An optional definition of an icon to display along with the graphic.</param>
    /// <param name="location">The optional geographic location at which to display the graphic.</param>
    /// <returns>The graphic that was created.</returns>
    IMapGraphic AddGraphic(string? label = null, IMapIconDefinition? iconDefinition = null, GeoCoordinate? location = null);

    /// <summary>
    /// Removes the given graphic from the layer.
    /// </summary>
    /// <param name="graphic">The graphic to remove.</param>
    void RemoveGraphic([NotNull] IMapGraphic graphic);

    /// <summary>
    /// Requests the layer bring itself to the front of all layers.
    /// </summary>
    void RequestBringToFront();
}
