/*
 * Observable collection of marker view models tied to one map graphics layer. Two dictionaries
 * index the items by their own Id and by their graphic's Id, and the overridden insert, set and
 * remove hooks keep both in step with the list. Removing an item also removes its graphic from the
 * layer, and Clear destroys every item. Initialize must run first because removal uses Layer, and
 * the layer's SelectionChanged event rebuilds the selected-item map from the graphic lookup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JetBrains.Annotations;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Layers;

public class MapGraphicsLayerViewModel<TViewModel> : ObservableCollection<TViewModel>,
    IParameterizedViewModel<IMapContext, IMapGraphicsLayer>, IDestructible
    where TViewModel : IMapGraphicViewModel
{
    private readonly Dictionary<string, TViewModel> _lookup;
    /// <summary>
    /// Keyed by graphic Id so that graphics reported by the layer map back to items.
    /// </summary>
    private readonly Dictionary<string, TViewModel> _graphicLookup;

    /// <summary>
    /// Replaced wholesale on every layer selection change and keyed by graphic Id, not item Id.
    /// </summary>
    private Dictionary<string, TViewModel> _selectedItems;

    public MapGraphicsLayerViewModel()
    {
        _lookup = new Dictionary<string, TViewModel>();
        _graphicLookup = new Dictionary<string, TViewModel>();

        _selectedItems = new Dictionary<string, TViewModel>();
    }

    public void Initialize(IMapContext mapContext, string name)
    {
        // Creates the layer through the controller, then wires it up like the overload below.
        Initialize(mapContext, mapContext.Controller.GraphicsLayerController.AddLayer(name));
    }

    [PublicAPI]
    public virtual void Initialize(IMapContext mapContext, IMapGraphicsLayer layer)
    {
        MapContext = mapContext;
        Layer = layer;

        Layer.SelectionChanged += LayerOnSelectionChanged;
    }

    [PublicAPI]
    public IMapContext MapContext { get; private set; }

    public IMapGraphicsLayer Layer { get; private set; }

    ///<summary>A copy of the set of selected items</summary>
    public IReadOnlyCollection<TViewModel> SelectedItems => _selectedItems.Values;

    public IReadOnlyCollection<string> Keys => _lookup.Keys;

    public TViewModel this[string id] => _lookup[id];

    public bool ContainsKey(string id)
    {
        return _lookup.ContainsKey(id);
    }

    public bool TryGetValue(string id, out TViewModel vm)
    {
        return _lookup.TryGetValue(id, out vm);
    }

    public void ClearAndDestroyItems()
    {
        // Keys are copied to a list first because each removal changes the dictionary being
        // enumerated.
        _lookup.Keys.ToList().ForEach(RemoveAndDestroy);
    }

    protected override void ClearItems()
    {
        ClearAndDestroyItems();
    }

    protected override void InsertItem(int index, TViewModel item)
    {
        // Null items are ignored and never reach the list.
        if (item != null)
        {
            _lookup[item.Id] = item;
            _graphicLookup[item.Graphic.Id] = item;
            base.InsertItem(index, item);
        }
    }

    public void RemoveAndDestroy(string id)
    {
        if (Remove(id, out var vm))
        {
            vm.Destroy();
        }
    }

    public new bool Remove(string id, out TViewModel vm)
    {
        if (_lookup.TryGetValue(id, out vm))
        {
            // Goes through RemoveItem, which clears both lookups and the layer graphic.
            base.Remove(vm);
            return true;
        }

        vm = default;
        return false;
    }

    protected override void RemoveItem(int index)
    {
        // Both lookups and the layer graphic are cleared before the base removal raises its
        // notification.
        var item = this[index];
        _lookup.Remove(item.Id);
        _graphicLookup.Remove(item.Graphic.Id);
        Layer.RemoveGraphic(item.Graphic);
        base.RemoveItem(index);
    }

    protected override void SetItem(int index, TViewModel item)
    {
        if (item != null)
        {
            // The replaced item loses its lookup entries and graphic but is not destroyed.
            var oldItem = this[index];
            _lookup.Remove(oldItem.Id);
            _graphicLookup.Remove(oldItem.Graphic.Id);
            Layer.RemoveGraphic(oldItem.Graphic);
            
            _lookup[item.Id] = item;
            _graphicLookup[item.Graphic.Id] = item;
            base.SetItem(index, item);
        }
    }

    public void RemoveLayer()
    {
        if (Layer != null)
        {
            MapContext.Controller.GraphicsLayerController.RemoveLayer(Layer);
        }
    }

    private void LayerOnSelectionChanged(object sender, EventArgs e)
    {
        // Graphics this collection does not track are dropped. For example, if the layer selects
        // g1 and g2 but only g1 belongs to an item here, the map holds one entry.
        _selectedItems = Layer.SelectedGraphics.Where(x => _graphicLookup.ContainsKey(x.Id)).ToDictionary(x => x.Id, x => _graphicLookup[x.Id]);
    }

    public virtual void Destroy()
    {
        // Items stay in the list after this; only their Destroy is called.
        Layer.SelectionChanged -= LayerOnSelectionChanged;
        RemoveLayer();
        Items.ForEach(x => x.Destroy());
    }
}
