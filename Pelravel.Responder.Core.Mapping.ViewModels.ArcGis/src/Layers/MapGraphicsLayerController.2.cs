/*
 * Manages the app's graphics layers inside the map controller's overlay collection and turns map
 * taps into graphic selection. Initialize must run before AddLayer, because it supplies the
 * collection that layers are added to and reordered in. On a tap, the visible overlays are
 * searched from last to first, and a hit is mapped back to its layer's graphic and stored as the
 * selected graphic. A miss in every overlay clears the selection. Layers raise bring-to-front
 * requests, which move their overlay to the end of the collection.
 */
using Esri.ArcGISRuntime.UI;
using Esri.ArcGISRuntime.UI.Controls;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Icons;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers
{
	public class MapGraphicsLayerController : BaseChildController, IMapGraphicsLayerController
	{
		private readonly ILogger<MapGraphicsLayerController> _logger;
		/// <summary>
		/// Keyed by each layer's Id. A tapped overlay is matched to a layer only when the overlay's
		/// Id is one of these keys.
		/// </summary>
		private readonly Dictionary<string, MapGraphicsLayer> _layers;

		private GraphicsOverlayCollection _graphicsOverlayCollection;
		private MapGraphic _selectedGraphic;

		public MapGraphicsLayerController(ILogger<MapGraphicsLayerController> logger)
		{
			_logger = logger;
			_layers = new Dictionary<string, MapGraphicsLayer>();
			IconCache = new MapControlIconCache(logger);
		}

		internal MapControlIconCache IconCache { get; }

		public override void Initialize(MapController controller)
		{
			base.Initialize(controller);
			_graphicsOverlayCollection = controller.GraphicOverlays;
		}

		protected override void OnMapViewInitialised()
		{
			base.OnMapViewInitialised();
			MapView.GeoViewTapped += OnGeoViewTapped;
		}

		protected override void OnMapViewDestroyed()
		{
			base.OnMapViewDestroyed();
			MapView.GeoViewTapped -= OnGeoViewTapped;
		}

		public MapGraphic SelectedGraphic
		{
			get => _selectedGraphic;
			set
			{
				// The old graphic is deselected before SetProperty compares values, so any
				// assignment first clears the current selection.
				_selectedGraphic?.Deselect();
				if (SetProperty(ref _selectedGraphic, value))
				{
					_logger.LogInformation("Mapping: Selected graphic changed");
					_selectedGraphic?.Select();
				}
			}
		}

		public IReadOnlyCollection<IMapGraphicsLayer> Layers => _layers.Values;

		public IMapGraphicsLayer AddLayer(string name)
		{
			_logger.LogInformation("Mapping: Adding graphics layer {name}", name);
			var graphicLayer = new MapGraphicsLayer(name, this);
			_layers[graphicLayer.Id] = graphicLayer;
			// The new overlay goes to the end of the collection, so a tap searches it first.
			_graphicsOverlayCollection.Add(graphicLayer.Overlay);
			graphicLayer.BringToFrontRequested += LayerOnBringToFrontRequested;
			return graphicLayer;
		}

		public void RemoveLayer(IMapGraphicsLayer layer)
		{
			var layerId = layer.Id;
			if (_layers.Remove(layerId, out var item))
			{
				_logger.LogInformation("Mapping: Removing graphics layer {name}", item.Name);
				item.BringToFrontRequested -= LayerOnBringToFrontRequested;
				_graphicsOverlayCollection.Remove(item.Overlay);
				item.Destroy();
			}
		}

		private async void OnGeoViewTapped(object sender, GeoViewInputEventArgs e)
		{
			_logger.LogInformation("Mapping: Finding selected graphic");
			MapGraphic graphic = null;
			// Copied into a list before the awaits, so the loop walks a fixed snapshot of the
			// overlays.
			var layers = _graphicsOverlayCollection.Where(x => x.IsVisible).ToList();
			// Starts at the last overlay and walks down. With three visible overlays it tries
			// index 2, then 1, then 0, and stops at the first graphic found.
			var index = layers.Count - 1;
			while (graphic == null && index >= 0 && index < layers.Count)
			{
				var layer = layers[index];
				graphic = await FindGraphicAtPointAsync(MapView, layer, e.Position);
				index--;
			}

			_logger.LogInformation("Mapping: Finding selected graphic complete");
			// Null after a complete miss, which deselects the current graphic.
			SelectedGraphic = graphic;
		}

		private async Task<MapGraphic> FindGraphicAtPointAsync(MapView mapView, GraphicsOverlay overlay, Point point)
		{
			try
			{
				// Uses a tolerance of 10 and asks for at most one result, so if that graphic is
				// not selectable, nothing else in this overlay is tried.
				var result = await mapView.IdentifyGraphicsOverlayAsync(overlay, point, 10, false, 1);
				var identifiableGraphic = result.Graphics
					.OfType<IdentifiableGraphic>()
					.FirstOrDefault(x => x.IsSelectable);
				if (identifiableGraphic != null &&
					overlay.Id != null &&
					_layers.TryGetValue(overlay.Id, out var layer) &&
					layer.TryGetGraphic(identifiableGraphic.Id, out var mapGraphic))
				{
					return mapGraphic;
				}
			}
			catch (Exception e)
			{
				// A failed identify is logged and counts as a miss, so the search moves on to the
				// next overlay.
				_logger.LogError(e, "Mapping: Error finding graphic");
			}

			return null;
		}

		private void LayerOnBringToFrontRequested(object sender, string id)
		{
			if (_layers.TryGetValue(id, out var layer))
			{
				var selectedLayerIndex = _graphicsOverlayCollection.IndexOf(layer.Overlay);
				var lastIndex = _graphicsOverlayCollection.Count - 1;
				// IndexOf gives -1 for an overlay missing from the collection, and an overlay that
				// is already last is left alone. With four overlays and the layer at index 1,
				// Move(1, 3) makes it last.
				if (selectedLayerIndex >= 0 && selectedLayerIndex != lastIndex)
				{
					_graphicsOverlayCollection.Move(selectedLayerIndex, lastIndex);
				}
			}
		}

		internal void OnGraphicSelectionChanged(MapGraphic graphic)
		{
			// Writes the field directly, without SetProperty, so no property-changed notification
			// is raised.
			if (graphic.IsSelected)
			{
				_selectedGraphic = graphic;
			}
			else if (Equals(_selectedGraphic, graphic))
			{
				_selectedGraphic = null;
			}
		}

		public override void Destroy()
		{
			if (MapView != null)
			{
				MapView.GeoViewTapped -= OnGeoViewTapped;
			}

			base.Destroy();
		}
	}
}
