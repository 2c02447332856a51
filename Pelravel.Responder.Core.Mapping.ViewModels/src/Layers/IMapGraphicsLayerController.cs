/*
 * Owns the graphics layers and a selection that spans all of them, raising SelectionChanged. The
 * selection can be cleared, reduced by one graphic, or updated from one graphic or from a
 * collection.
 */
namespace Pelravel.Responder.Core.Mapping.ViewModels.Layers;

public interface IMapGraphicsLayerController
{
    event EventHandler SelectionChanged;

    IReadOnlyCollection<IMapGraphic> SelectedGraphics { get; }

    IReadOnlyCollection<IMapGraphicsLayer> Layers { get; }

    IMapGraphicsLayer AddLayer(string name);

    void RemoveLayer(IMapGraphicsLayer layer);

    void ClearSelected();

    void RemoveFromSelected(IMapGraphic graphic);

    void UpdateSelected(IMapGraphic graphic);

    void UpdateSelected(IReadOnlyCollection<IMapGraphic> selection);
}
