/*
 * A graphic created by a graphics layer of this map, as the icon cache reads it: its icon
 * definition and selected state choose the symbol.
 */
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers;

/// <summary>
/// Extension of <see cref="IMapGraphic"/>.
/// </summary>
public interface IMapGraphicInternal : IMapGraphic
{
}
