/*
 * Keeps a set of named graphics layers on the map, each with its own overlay, plus one shared
 * selection overlay that labels selected graphics. A tap on the map view identifies selectable
 * graphics in every visible overlay and maps them back to their layers by id. That per-layer
 * selection is pushed into each layer, ordinary layer labels are turned off while anything is
 * selected, and the map pans when the selection is out of view. Initialize must run before
 * AddLayer, because it supplies the overlay collection and the basemap controller. Listeners learn
 * of every selection change through one event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.UI;
using Esri.ArcGISRuntime.UI.Controls;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Basemaps;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Icons;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Wrappers;
using Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers
{
    public class MapGraphicsLayerController : BaseChildController, IMapGraphicsLayerControllerInternal
    {
        /// <summary>
        /// Keyed by each layer's Id; tap results and selection maps are routed to layers through
        /// this key, and adding a layer with an existing Id replaces the dictionary entry.
        /// </summary>
        private readonly Dictionary<string, MapGraphicsLayer> _layers;

        private GraphicsOverlayCollection _graphicsOverlayCollection;
        /// <summary>
        /// Kept after Initialize so a basemap change can swap its text symbol in place rather than
        /// rebuilding the overlay's label definitions.
        /// </summary>
        private Esri.ArcGISRuntime.Mapping.LabelDefinition _selectedDefinition;
        private IBasemapControllerInternal _basemapController;

        public MapGraphicsLayerController(ILogger<MapGraphicsLayerController> logger, IUiContext uiContext) : base(logger, uiContext)
        {
            _layers = new Dictionary<string, MapGraphicsLayer>();

            IconCache = new MapControlIconCache(logger);

            SelectionOverlay = new GraphicsOverlay { Id = "SelectionOverlay" };

        }

        public event EventHandler SelectionChanged;

        public IMapControlIconCacheInternal IconCache { get; }

        public GraphicsOverlay SelectionOverlay { get; }

        public IReadOnlyCollection<IMapGraphicsLayer> Layers => _layers.Values;

        public IReadOnlyCollection<IMapGraphic> SelectedGraphics => SelectedGraphicsInternal;

        /// <summary>
        /// Built fresh from every layer on each access, so callers get a list they can edit without
        /// changing layer state; RemoveFromSelected relies on this.
        /// </summary>
        public List<IMapGraphic> SelectedGraphicsInternal =>
            _layers.Values.SelectMany(x => x.SelectedGraphics).ToList();

        public override void Initialize(IMapControllerInternal controller)
        {
            base.Initialize(controller);

            _basemapController = controller.BasemapControllerInternal;

            _graphicsOverlayCollection = controller.GraphicOverlays;
            // Added here, before any layer exists, so the selection overlay starts as the last
            // overlay in the collection.
            _graphicsOverlayCollection.Add(SelectionOverlay);

            // The true argument builds the definition for selected graphics, styled for the
            // current basemap's light or dark mode.
            _selectedDefinition = _basemapController.SelectedBasemap.GetLabelDefinition(true);
            SelectionOverlay.LabelDefinitions.Add(_selectedDefinition);
            SelectionOverlay.LabelsEnabled = true;

            // Lets the selected-label colours follow later basemap switches; unsubscribed in
            // Destroy.
            _basemapController.SelectedBaseMapChanged += BasemapControllerInternalOnSelectedBaseMapChanged;
        }

        protected override void OnMapViewInitialised()
        {
            base.OnMapViewInitialised();

            // Tap handling only starts once a map view exists, and OnMapViewDestroyed removes it
            // again.
            MapView.GeoViewTapped += OnGeoViewTapped;
        }

        protected override void OnMapViewDestroyed()
        {
            base.OnMapViewDestroyed();

            MapView.GeoViewTapped -= OnGeoViewTapped;
        }

        public IMapGraphicsLayer AddLayer(string name)
        {
            _logger.LogInformation("Mapping: Adding graphics layer {name}", name);

            // The layer receives this controller, so layers and controller share the same
            // selection routing.
            var layer = new MapGraphicsLayer(name, this);

            _layers[layer.Id] = layer;

            // Insert just below the newly added selection overlay
            _graphicsOverlayCollection.Insert(_graphicsOverlayCollection.Count - 1, layer.Overlay);

            return layer;
        }

        public void RemoveLayer(IMapGraphicsLayer layer)
        {
            var name = layer.Id;

            // Only a known Id does anything; an unknown layer is a no-op and raises no event.
            if (_layers.Remove(name, out MapGraphicsLayer mapGraphicsLayer))
            {
                _logger.LogInformation("Mapping: Removing graphics layer {name}", mapGraphicsLayer.Name);

                _graphicsOverlayCollection.Remove(mapGraphicsLayer.Overlay);

                // The selection is cleared before Destroy, and the event is raised afterwards so
                // listeners see SelectedGraphics without this layer.
                mapGraphicsLayer.ClearSelected(true);

                mapGraphicsLayer.Destroy();

                RaiseSelectionChange();
            }
        }

        /// <summary>
        /// async void because it is an event handler; the catch keeps any failure from escaping to
        /// the UI context.
        /// </summary>
        private async void OnGeoViewTapped(object sender, GeoViewInputEventArgs e)
        {
            try
            {
                _logger.LogInformation("Mapping: Finding selected graphic");

                var selectionByLayer = new Dictionary<string, List<MapGraphic>>();

                // ToList snapshots the visible overlays so the loop does not enumerate the live
                // collection across awaits; the selection overlay is included when visible.
                var graphicsOverlays = _graphicsOverlayCollection.Where(x => x.IsVisible).ToList();

                // Overlays are searched one after another, so each layer's list fills in overlay
                // order.
                foreach (var overlay in graphicsOverlays)
                {
                    await FindGraphicsAtPointAsync(MapView, overlay, e.Position, selectionByLayer);
                }

                _logger.LogInformation("Mapping: Finding selected graphic complete");

                // A tap on empty map gives an empty map here, which clears every layer's
                // selection.
                UpdateSelected(selectionByLayer);

                PanSelected(selectionByLayer);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Mapping: Error finding graphic");
            }
        }

        private async Task FindGraphicsAtPointAsync(IMapViewInternal mapView, 
            GraphicsOverlay overlay, 
            System.Windows.Point point, 
            Dictionary<string, List<MapGraphic>> selectionByLayer)
        {
            try
            {
                // Searches within a tolerance of 10 around the tap point; false asks for graphics
                // rather than popups only.
                var results = await mapView.IdentifyGraphicsOverlayAsync(overlay, point, 10, false);

                // Only selectable IdentifiableGraphic results count; those whose layer or graphic
                // id is no longer known map to null and are dropped.
                results.Graphics.OfType<IdentifiableGraphic>()
                                .Where(x => x.IsSelectable)
                                .Select(GetGraphic)
                                .Where(x => x != null)
                                .ForEach(x => AddToSelection(selectionByLayer, x));
            }
            catch (Exception e)
            {
                // Errors are caught per overlay, so one failing overlay does not stop the rest
                // from being searched.
                _logger.LogError(e, "Mapping: Error finding graphic");
            }
        }

        /// <summary>
        /// Resolves an identify result in two steps, layer by LayerId and then graphic by Id,
        /// returning null if either lookup misses.
        /// </summary>
        private MapGraphic GetGraphic(IdentifiableGraphic gId)
        {
            if (gId != null)
            {
                if (_layers.TryGetValue(gId.LayerId, out var layer))
                {
                    if (layer.TryGetGraphic(gId.Id, out var graphic))
                    {
                        return graphic;
                    }
                }
            }

            return null;
        }

        public void ClearSelected()
        {
            UpdateSelected(new Dictionary<string, List<MapGraphic>>());
        }

        public void RemoveFromSelected(IMapGraphic graphic)
        {
            // A copy, so removing from it changes nothing until it is re-applied below.
            var selection = SelectedGraphicsInternal;
            // Uses List.Remove equality; a graphic not in the selection leaves it unchanged, but
            // the selection is still re-applied and the event still raised.
            selection.Remove(graphic);

            UpdateSelected(selection);
        }

        public void UpdateSelected(IMapGraphic graphic)
        {
            UpdateSelected(new List<IMapGraphic> { graphic });
        }

        public void UpdateSelected(IReadOnlyCollection<IMapGraphic> selection)
        {
            UpdateSelected(ConvertToSelectionsByLayer(selection));
        }

        private void UpdateSelected(Dictionary<string, List<MapGraphic>> selectionByLayer)
        {
            _logger.LogInformation("Mapping: Selection changed");

            // Any entry, even for a single layer, counts as a selection and hides the labels of
            // every layer.
            var isSelection = selectionByLayer.Count > 0;

            foreach (var layer in _layers.Values)
            {
                // Layers missing from the map are cleared, so the passed map fully replaces the
                // previous selection instead of adding to it.
                if (selectionByLayer.TryGetValue(layer.Id, out var selectionForLayer))
                {
                    layer.UpdateSelected(selectionForLayer);
                }
                else
                {
                    layer.ClearSelected(true);
                }

                // Show layer labels if nothing is selected
                layer.Overlay.LabelsEnabled = !isSelection;
            }

            // Raised once per update, after all layers have their new state.
            RaiseSelectionChange();
        }

        private void PanSelected(Dictionary<string, List<MapGraphic>> selectionByLayer)
        {
            // pan to selection if not currently in view:
            var locations = selectionByLayer.Values.SelectMany(x => x)
                                                   .Where(x => x.Location != null)
                                                   .Select(x => x.Location.Value)
                                                   .ToArray();

            // Graphics without a Location are skipped; the viewpoint controller decides whether
            // the remaining points are visible and otherwise recentres on them.
            if (!Controller.ViewpointControllerInternal.IsInView(locations))
            {
                Controller.ViewpointControllerInternal.SetMapCenterAsync(locations);
            }
        }

        public void RaiseSelectionChange()
        {
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Groups graphics by their layer Id, e.g. A and B in layer x and C in layer y give {x: [A,
        /// B], y: [C]}.
        /// </summary>
        private static Dictionary<string, List<MapGraphic>> ConvertToSelectionsByLayer(IReadOnlyCollection<IMapGraphic> selection)
        {
            var selectionByLayer = new Dictionary<string, List<MapGraphic>>();

            // OfType drops nulls and any IMapGraphic that is not a MapGraphic, since only
            // MapGraphic carries its Layer.
            var mapGraphics = selection.OfType<MapGraphic>();
            foreach (var mapGraphic in mapGraphics)
            {
                if (selectionByLayer.TryGetValue(mapGraphic.Layer.Id, out var layerGraphics))
                {
                    layerGraphics.Add(mapGraphic);
                }
                else
                {
                    selectionByLayer[mapGraphic.Layer.Id] = [mapGraphic];
                }
            }

            return selectionByLayer;
        }

        /// <summary>
        /// Same grouping as ConvertToSelectionsByLayer, one graphic at a time as identify results
        /// arrive.
        /// </summary>
        private static void AddToSelection(Dictionary<string, List<MapGraphic>> selectionByLayer, 
            MapGraphic graphic)
        {
            if (selectionByLayer.TryGetValue(graphic.Layer.Id, out var selection))
            {
                selection.Add(graphic);
            }
            else
            {
                selectionByLayer[graphic.Layer.Id] = [graphic];
            }
        }

        private void BasemapControllerInternalOnSelectedBaseMapChanged(object sender, EventArgs e)
        {
            // Only the selected definition is restyled; GetLayerLabelSelected also gives the new
            // symbol the 24-unit offset the original had.
            _selectedDefinition.TextSymbol = _basemapController.SelectedBasemap.GetLayerLabelSelected();
        }

        /// <summary>
        /// Removing a handler that is not attached is a no-op, so unsubscribing here is harmless
        /// after OnMapViewDestroyed; the null checks cover Destroy before Initialize or without a
        /// map view.
        /// </summary>
        public override void Destroy()
        {
            if (MapView != null)
            {
                MapView.GeoViewTapped -= OnGeoViewTapped;
            }
            
            if (_basemapController != null)
            {
                _basemapController.SelectedBaseMapChanged -= BasemapControllerInternalOnSelectedBaseMapChanged;
            }

            base.Destroy();
        }
    }
}
