/*
 * Loads the map's operational layers once the controller is attached and keeps their visibility in
 * line with the user's saved layer settings. Initialize binds to the map's operational layer
 * collection and starts loading in the background. Each created layer gets its saved visibility
 * before it is added to the map. After loading, HasLayers and HasLegendInfo are announced on the
 * UI dispatcher. Later preference updates re-apply visibility to every loaded layer until Destroy
 * unsubscribes. MapFeatureLayerController.ShowLayers.cs adds the feature layer action and showing
 * a chosen list of layers.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Esri.ArcGISRuntime.Mapping;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.Services.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers
{
    public partial class MapFeatureLayerController : BaseChildController, IMapFeatureLayerControllerInternal
    {
        private readonly ILayerFactory _layerFactory;
        private readonly IMapLayersService _mapLayersService;
        private readonly ISessionService _sessionService;
        private readonly IUserPreferencesService _userPreferencesService;
        private LayerCollection _arcGisLayers;
        private ICommand _controlLayersCommand;
        private bool _hasLegendInfo;

        public MapFeatureLayerController(ILogger<MapFeatureLayerController> logger, IUiContext uiContext, ILayerFactory layerFactory, IMapLayersService mapLayersService, IUserSessionService sessionService, IUserPreferencesService userPreferencesService, IParameterizedFactory parameterizedFactory) :
            base(logger, uiContext)
        {
            _layerFactory = layerFactory;
            _mapLayersService = mapLayersService;
            _sessionService = sessionService;
            _userPreferencesService = userPreferencesService;
            _parameterizedFactory = parameterizedFactory;
            _currentLayers = new HashSet<IMapLayer>();
            _loadedLayers = new SortedList<IMapLayer, Layer>();
            // Subscribed for the whole lifetime of the controller; Destroy is the only place this
            // handler is removed.
            _userPreferencesService.LayerPreferencesUpdated += MapPreferencesServiceOnLayerPreferencesUpdated;
        }

        public ICommand ControlLayersCommand
        {
            get { return _controlLayersCommand; }
            set { SetProperty(ref _controlLayersCommand, value); }
        }

        public bool HasLayers
        {
            // Before Initialize the collection is null, so null > 0 evaluates to false rather than
            // throwing.
            get { return _arcGisLayers?.Count > 0; }
        }

        public bool HasLegendInfo => _hasLegendInfo;

        public override void Initialize(IMapControllerInternal controller)
        {
            base.Initialize(controller);
            // Layers are added straight into the map's own collection, so the map shows each one
            // as soon as it is added.
            _arcGisLayers = controller.Map.OperationalLayers;
            _featureLayerAction = _parameterizedFactory.Create<MapFeatureLayerAction, IMapController>(controller);
            _sessionService.FireAndForgetInSession(LoadLayersAsync, true);
        }

        private async Task LoadLayersAsync(CancellationToken cancellationToken)
        {
            _hasLegendInfo = false;
            // The sorted snapshot fixes the load order and lets the service's list change during
            // the awaits; items that compare as equal collapse into one.
            foreach (var layer in _mapLayersService.Layers.ToImmutableSortedSet())
            {
                var arcGisLayer = await _layerFactory.CreateLayerAsync(layer, cancellationToken);
                // A layer the factory cannot create is skipped, but its legend flag below still
                // counts.
                if (arcGisLayer != null)
                {
                    // Visibility is set before Add so the layer never appears on the map with the
                    // wrong setting.
                    UpdateVisibility(arcGisLayer);
                    _arcGisLayers.Add(arcGisLayer);
                }

                _hasLegendInfo = _hasLegendInfo || layer.HasLegendInfo;
            }

            // Not awaited, so loading completes without waiting for the UI to read the new values.
            _uiContext.DispatchService.InvokeAsync(RaisePropertyChanges, cancellationToken);
        }

        private void MapPreferencesServiceOnLayerPreferencesUpdated(object sender, EventArgs e)
        {
            // Updates that arrive before Initialize are ignored; loading applies the current
            // settings anyway.
            if (_arcGisLayers != null)
            {
                foreach (var layer in _arcGisLayers)
                {
                    UpdateVisibility(layer);
                }
            }
        }

        private void UpdateVisibility(Layer layer)
        {
            // Children of a group are handled first, then the group's own setting is applied, to
            // any depth.
            if (layer is GroupLayer groupLayer)
            {
                foreach (var childLayer in groupLayer.Layers)
                {
                    UpdateVisibility(childLayer);
                }
            }

            // A layer with no saved setting keeps its current visibility. Preferences are fetched
            // again for every layer visited.
            if (_userPreferencesService.GetMapPreferences().LayersSettings.TryGetValue(layer.Id, out var layerSetting))
            {
                layer.IsVisible = layerSetting.IsVisible;
            }
        }


        private void RaisePropertyChanges()
        {
            RaisePropertyChanged(nameof(HasLayers));
            RaisePropertyChanged(nameof(HasLegendInfo));
        }

        public override void Destroy()
        {
            _userPreferencesService.LayerPreferencesUpdated -= MapPreferencesServiceOnLayerPreferencesUpdated;
        }
    }
}
