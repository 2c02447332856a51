/*
 * Builds a tree of tickable view models that mirrors a map layer hierarchy, each node recursively
 * creating its children through the supplied children, selection and label functions. A tick set
 * on a node is pushed down to its children without raising their events. A child's change climbs
 * up through the IsSelectedChanged subscription. An exclusive group clears the other children and
 * takes that child's value, while any other node recomputes its state from its children; either
 * way the node then raises its own event so the change keeps climbing. UpdateVisibility re-reads
 * state from the model top-down, and Destroy detaches handlers through the whole tree.
 */
using System.Collections.ObjectModel;
using Pelravel.Responder.Core.Mapping.Services.Layers;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Selection;

namespace Pelravel.Responder.App.ViewModels.Cad.Mapping.Layers;

public class MapLayerSelectionViewModel : BaseTreeSelectableViewModel, IDestructible
{
    private readonly IMapLayer _node;
    private readonly Func<IMapLayer, IEnumerable<IMapLayer>> _getChildren;
    private readonly Func<IMapLayer, bool?> _getSelectedFromModel;
    private readonly Func<IMapLayer, string> _itemLabel;

    public MapLayerSelectionViewModel(IMapLayer node, Func<IMapLayer, IEnumerable<IMapLayer>> getChildren,
        Func<IMapLayer, bool?> getSelectedFromModel, Func<IMapLayer, string> itemLabel) :
        base(itemLabel(node), getSelectedFromModel(node))
    {
        _node = node;
        _getChildren = getChildren;
        _getSelectedFromModel = getSelectedFromModel;
        _itemLabel = itemLabel;
        // Children are built eagerly and recursively here, so the whole subtree exists as soon as
        // the root is constructed.
        Items = _getChildren(_node).ToNonNull().Select(CreateVm).ToObservableCollection();
    }

    public IMapLayer Node => _node;
    public bool IsRoot { get; init; }

    #region Properties

    public ObservableCollection<MapLayerSelectionViewModel> Items { get; }
    /// <summary>
    /// Only a group layer whose visibility mode is Exclusive counts; plain layers and other groups
    /// take their state from their children instead.
    /// </summary>
    public bool IsExclusiveGroup => _node is IMapGroupLayer { GroupVisibility: MapGroupVisibility.Exclusive };

    #endregion

    #region Event Handlers

    protected override void OnIsSelectedChanged()
    {
        // If IsSelected value set, then update child items to be the same value
        // (an exclusive group being ticked keeps its ticked child, else ticks its first, and clears the rest)
        if (IsSelected.HasValue)
        {
            var onlyItem = IsExclusiveGroup && IsSelected == true ? Items.FirstOrDefault(x => x.IsSelected == true) ?? Items.FirstOrDefault() : null;
            Items.ForEach(x => { x.UpdateIsSelectedWithoutEvent(onlyItem == null || x == onlyItem ? IsSelected : false); });
        }
    }

    #endregion

    private MapLayerSelectionViewModel CreateVm(IMapLayer item)
    {
        var viewModel = new MapLayerSelectionViewModel(item, _getChildren, _getSelectedFromModel, _itemLabel);
        viewModel.IsSelectedChanged += IsChildItemSelectedChanged;
        return viewModel;
    }

    private void IsChildItemSelectedChanged(object? sender, EventArgs e)
    {
        if (IsExclusiveGroup && sender is MapLayerSelectionViewModel model)
        {
            // If this is the exclusive group, then set all other child values to be false
            Items.Where(x => x != sender).ForEach(y => { y.UpdateIsSelectedWithoutEvent(false); });

            // Update this with the new value without firing an event (since child models fire an event because of this change
            UpdateIsSelectedWithoutEvent(model.IsSelected);
        }
        else
        {
            // Otherwise, update from the state of the child items
            UpdateSelectedFromChildren();
        }

        // Raised after the local value has settled, so the parent reads the updated state when it
        // recomputes in turn.
        FireIsSelectedChanged();
    }

    private void UpdateSelectedFromChildren()
    {
        UpdateIsSelectedWithoutEvent(Items.GetIndeterminateState(x => x.IsSelected));
    }

    public void Destroy()
    {
        Items.ForEach(x =>
        {
            x.IsSelectedChanged -= IsChildItemSelectedChanged;
            x.Destroy();
        });
    }

    public void UpdateVisibility()
    {
        UpdateIsSelectedWithoutEvent(_getSelectedFromModel(Node));
        Items.ForEach(x => x.UpdateVisibility());
    }
}
