using System.Collections.Generic;
using JetBrains.Annotations;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Layers;

/// <summary>
/// Controls the collection of graphic layers in a map.
/// </summary>
/// <remarks>
/// <note>All member methods and properties of this class are thread-safe.</note>
/// </remarks>
public interface IMapGraphicsLayerController
{
    /// <summary>
    /// Creates a new graphics layer in the map.
    /// </summary>
    /// <param name="name">The descriptive name to be associated with the new layer.</param>
    /// <returns>The newly created layer.</returns>
    [PublicAPI]
    IMapGraphicsLayer AddLayer(string name);

    /// <summary>
    /// Gets a read-only collection of all layers in the map.
    /// </summary>
    [PublicAPI]
    IReadOnlyCollection<IMapGraphicsLayer> Layers { get; }

    /// <summary>
    /// Removes the specified layer from the map.
    /// </summary>
    /// <param name="layer">The layer to remove.</param>
    [PublicAPI]
    void RemoveLayer(IMapGraphicsLayer layer);
}
