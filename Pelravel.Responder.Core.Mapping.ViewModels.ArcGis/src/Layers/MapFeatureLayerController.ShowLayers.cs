/*
 * Shows a chosen set of layers by comparing it with the layers currently shown. The difference
 * decides which entries are removed at once and which are added, and each added layer is built in
 * the background. Three collections are kept in step: the chosen set, the loaded layers sorted by
 * key, and the map's layer collection.
 */
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.Portal;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.Services.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Factory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers
{
	public partial class MapFeatureLayerController
	{
		private readonly IParameterizedFactory _parameterizedFactory;
		private readonly HashSet<IMapLayer> _currentLayers;
		private readonly SortedList<IMapLayer, Layer> _loadedLayers;

		private MapFeatureLayerAction _featureLayerAction;

		public IMapFeatureLayerAction FeatureLayerAction => _featureLayerAction;
		public IEnumerable<IMapLayer> SelectedLayers => _currentLayers;

		public void ShowLayers(IList<IMapLayer> layers)
		{
			_logger.LogInformation("Mapping: Showing layers");

			// Null or empty input clears all three collections instead of removing layers one by
			// one.
			if (layers == null || layers.Count == 0)
			{
				_logger.LogInformation("Mapping: Clearing layers");
				_currentLayers.Clear();
				_loadedLayers.Clear();
				_arcGisLayers.Clear();
				return;
			}

			// For shown {A, B} and requested [B, C], A is removed and C is added, while B is left
			// untouched.
			var currentToRemove = _currentLayers.Except(layers);
			var newToAdd = layers.Except(_currentLayers);

			currentToRemove.ForEach(Remove);
			newToAdd.ForEach(Add);
		}

		private void Remove(IMapLayer mapLayer)
		{
			_logger.LogInformation("Mapping: Removing layer {name}", mapLayer.Name);
			_currentLayers.Remove(mapLayer);
			if (_loadedLayers.Remove(mapLayer, out var layer))
			{
				_arcGisLayers.Remove(layer);
			}
		}

		private void Add(IMapLayer layer)
		{
			_logger.LogInformation("Mapping: Adding layer {name}", layer.Name);
			_currentLayers.Add(layer);
			// Not awaited, so Add returns before the layer exists. LoadAsync logs its own
			// failures.
			LoadAsync(layer);
		}

		private async Task LoadAsync(IMapLayer layer)
		{
			try
			{
				var arcGisLayer = await _layerFactory.CreateLayerAsync(layer);
				// Rechecks after the await, because the layer may have been removed or already
				// loaded in the meantime. A null result is dropped.
				if (arcGisLayer != null && _currentLayers.Contains(layer) && !_loadedLayers.ContainsKey(layer))
				{
					_loadedLayers.Add(layer, arcGisLayer);
					// The layer's position in the sorted list is used as the insertion index, so
					// the map's order follows the sort order of the loaded layers.
					var index = _loadedLayers.IndexOfKey(layer);
					_arcGisLayers.Insert(index, arcGisLayer);
				}
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, "Mapping: Failed to load layer {name}", layer.Name);
			}
		}
	}
}
