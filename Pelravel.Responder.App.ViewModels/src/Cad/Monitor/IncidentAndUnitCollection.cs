/*
 * Keeps the monitor items in list order while two dictionaries index them by item id and by
 * graphic id. Inserts, replacements and removals all go through the overridden collection hooks,
 * so the indexes and the map layers stay in step. Initialize must run before anything that touches
 * the layers, because it creates the incident and unit layers and subscribes to their selection
 * changes. Layer selections are mapped back to items through the graphic index. Layer visibility
 * combines a caller-set wish with the booked-on state and is re-evaluated whenever either one
 * changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using JetBrains.Annotations;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;
using Pelravel.Responder.App.ViewModels.Cad.Notification;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using System;
using System.Linq;

namespace Pelravel.Responder.App.ViewModels.Cad.Monitor
{
    public partial class IncidentAndUnitCollection : ObservableCollection<ICadMonitorMapItem>, IDestructible
    {
        // SECTION 1 : CTORS
        public IncidentAndUnitCollection(ICadBookOnStateViewModel bookOnState)
        {
            _bookOnState = bookOnState;
            // Destroy undoes this subscription; each state change re-evaluates layer visibility.
            _bookOnState.StateChanged += BookOnStateOnStateChanged;
        }

        // SECTION 2 : FIELDS

        [NotNull] private readonly Dictionary<string, ICadMonitorMapItem> _lookup = new Dictionary<string, ICadMonitorMapItem>();
        /// <summary>
        /// Layers report selected graphics, not items, so this index translates a graphic id back
        /// to its item.
        /// </summary>
        [NotNull] private readonly Dictionary<string, ICadMonitorMapItem> _graphicLookup = new Dictionary<string, ICadMonitorMapItem>();
        [NotNull] private readonly ICadBookOnStateViewModel _bookOnState;

        /// <summary>
        /// Replaced as a whole on every selection change rather than edited, so SelectedItems
        /// always reflects the latest combined selection of both layers.
        /// </summary>
        private Dictionary<string, ICadMonitorMapItem> _selectedItems = new Dictionary<string, ICadMonitorMapItem>();
        /// <summary>
        /// Starts as true, so the layers show as soon as the user is booked on unless a caller
        /// hides them.
        /// </summary>
        private bool _desiredVisibility = true;

        // SECTION 3 : PROPERTIES

        public IReadOnlyCollection<ICadMonitorMapItem> SelectedItems => _selectedItems.Values;

        public IMapContext MapContext { get; private set; }

        public IMapGraphicsLayer IncidentLayer { get; private set; }

        public IMapGraphicsLayer UnitLayer { get; private set; }

        // SECTION 4 : METHODS
        public void Initialize([NotNull] IMapContext context, [NotNull] string incidentLayerName, [NotNull] string unitLayerName)
        {
            MapContext = context;

            IncidentLayer = context.Controller.GraphicsLayerController.AddLayer(incidentLayerName);
            UnitLayer = context.Controller.GraphicsLayerController.AddLayer(unitLayerName);

            IncidentLayer.ConfigureIncidentLayer();
            UnitLayer.ConfigureUnitLayer();

            IncidentLayer.SelectionChanged += LayerOnSelectionChanged;
            UnitLayer.SelectionChanged += LayerOnSelectionChanged;

            // Applies the current wish and booked-on state to the new layers at once; for example,
            // if the user is not booked on, both layers start hidden.
            RefreshLayerVisibility();
        }

        /// <summary>
        /// Sets the 'desired' visibility for our layers. Note, that may not be the actual visibility; the layers
        /// are only shown while the user is booked on.
        /// </summary>
        /// <param name="desiredVisibility">Boolean that sets the 'desired' visibility.</param>
        public void UpdateDesiredVisibility(bool desiredVisibility)
        {
            _desiredVisibility = desiredVisibility;
            RefreshLayerVisibility();
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown id; use ContainsKey first.
        /// </summary>
        [NotNull]
        public ICadMonitorMapItem this[[NotNull] string id] => _lookup[id];

        public bool ContainsKey([NotNull] string id) => _lookup.ContainsKey(id);

        public void ClearAndDestroyItems()
        {
            // The keys are copied to a list because RemoveAndDestroy removes entries from _lookup
            // during the loop.
            _lookup.Keys.ToList().ForEach(RemoveAndDestroy);
        }

        protected override void ClearItems()
        {
            // Clear therefore removes and destroys items one at a time through RemoveItem, raising
            // one removal notification per item instead of a single reset.
            ClearAndDestroyItems();
        }

        protected override void InsertItem(int index, [CanBeNull] ICadMonitorMapItem item)
        {
            // A null item is dropped, so Add(null) leaves the collection unchanged.
            if (item != null)
            {
                // If the id is already present, the lookup entry is overwritten while the list
                // keeps both items.
                _lookup[item.Id] = item;
                _graphicLookup[item.Graphic.Id] = item;
                base.InsertItem(index, item);
            }
        }

        public void RemoveAndDestroy([NotNull] string id)
        {
            if (Remove(id, out var vm))
            {
                vm.Destroy();
            }
        }

        public bool Remove([NotNull] string id, out ICadMonitorMapItem vm)
        {
            if (_lookup.TryGetValue(id, out vm))
            {
                // The base Remove finds the index and calls RemoveItem, which updates both indexes
                // and the layer.
                Remove(vm);
                return true;
            }
            vm = null;
            return false;
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            _lookup.Remove(item.Id);
            // Drops the graphic index entry and takes the graphic off the layer that matches the
            // item's kind; an item that is neither a unit nor an incident only loses its index
            // entry.
            RemoveGraphic(item);
            base.RemoveItem(index);
        }

        private void RemoveGraphic(ICadMonitorMapItem item)
        {
            _graphicLookup.Remove(item.Graphic.Id);

            if (item is ICadMapUnit unit)
            {
                UnitLayer.RemoveGraphic(unit.Graphic);
            }
            else if (item is ICadMapIncident incident)
            {
                IncidentLayer.RemoveGraphic(incident.Graphic);
            }
        }

        protected override void SetItem(int index, [CanBeNull] ICadMonitorMapItem item)
        {
            // A null replacement is ignored, so the slot keeps its old item.
            if (item != null)
            {
                // The old item is unindexed and its graphic taken off the layer, but it is not
                // destroyed.
                var oldItem = this[index];
                _lookup.Remove(oldItem.Id);
                RemoveGraphic(oldItem);

                _lookup[item.Id] = item;
                _graphicLookup[item.Graphic.Id] = item;
                base.SetItem(index, item);
            }
        }

        private void LayerOnSelectionChanged(object sender, EventArgs e)
        {
            // The selection is rebuilt from both layers and keyed by item id, so an item found on
            // both layers counts once.
            var newSelections = new Dictionary<string, ICadMonitorMapItem>();
            foreach (var vm in GetSelectedItems(IncidentLayer))
            {
                newSelections[vm.Id] = vm;
            }
            foreach (var vm in GetSelectedItems(UnitLayer))
            {
                newSelections[vm.Id] = vm;
            }
            _selectedItems = newSelections;
        }

        [NotNull]
        private IEnumerable<ICadMonitorMapItem> GetSelectedItems([NotNull] IMapGraphicsLayer layer)
        {
            // Selected graphics that this collection does not track are skipped.
            return layer.SelectedGraphics.Where(x => _graphicLookup.ContainsKey(x.Id)).Select(x => _graphicLookup[x.Id]);
        }

        private void BookOnStateOnStateChanged(object sender, EventArgs e)
        {
            RefreshLayerVisibility();
        }

        private void RefreshLayerVisibility()
        {
            // For example, if the wish is true but the user is not booked on, both layers are
            // hidden.
            var isVisible = _desiredVisibility && _bookOnState.IsBookedOn;
            IncidentLayer.IsVisible = isVisible;
            UnitLayer.IsVisible = isVisible;
        }

        public void Destroy()
        {
            _bookOnState.StateChanged -= BookOnStateOnStateChanged;
            IncidentLayer.SelectionChanged -= LayerOnSelectionChanged;
            UnitLayer.SelectionChanged -= LayerOnSelectionChanged;

            MapContext.Controller.GraphicsLayerController.RemoveLayer(IncidentLayer);
            MapContext.Controller.GraphicsLayerController.RemoveLayer(UnitLayer);
            // Each item is destroyed but stays in the list and the indexes.
            this.ForEach(x => x.Destroy());
        }
    }
}
