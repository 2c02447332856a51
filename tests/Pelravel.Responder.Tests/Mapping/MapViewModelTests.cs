/*
 * Opens maps through MapViewModelTestHost and checks the view models the program injects. It
 * covers basemap choice and its saving, agency feature layers, marker selection across graphics
 * layers, icon equality and colours, and route planning results. Each test fills the host's
 * mapping services first, then signs in, then opens a map or builds marker layers with Markers.
 * Layer loading runs asynchronously, so those checks wait with Until.
 */
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.Services.Basemap;
using Pelravel.Responder.Core.Mapping.Services.Internal.Generated.UwmConfig;
using Pelravel.Responder.Core.Mapping.Services.Layers;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Xunit;

namespace Pelravel.Responder.Tests.Mapping;

/// <summary>
/// The map as a screen opens it: the context the program injects, built by the map view model
/// registrations. The map view itself is a WPF control, so what happens only once a view is
/// attached (tapping, zooming, turn-by-turn navigation) is not reached here.
/// </summary>
public sealed class MapViewModelTests : IDisposable
{
    /// <summary>
    /// Constructed latitude first; map points later hold it as X longitude, Y latitude.
    /// </summary>
    private static readonly GeoCoordinate s_incident = new(51.5074, -0.1278);

    /// <summary>
    /// A fresh directory per test instance holds the preferences the run saves, and is deleted on
    /// dispose.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("pelravel-map-").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    [Fact]
    public async Task The_map_opens_on_the_agency_basemaps_keeps_the_chosen_one_and_follows_dark_mode()
    {
        await using var run = new MapViewModelTestHost(_root);
        // This basemap is unsupported and is expected to be left out of the offered list.
        run.Services.Basemaps.Add(new AgencyBasemap("Agency topo", "arcgis-topographic", true));
        run.Services.Basemaps.Add(new AgencyBasemap("Not drawable", "", false));
        await run.SignInAsync();

        var map = run.OpenMap();
        var basemaps = map.BasemapController;

        // Supported agency basemaps are offered in both modes beside the built-in ones for the mode.
        Assert.Equal(["Agency topo", "Streets", "Imagery"], basemaps.Basemaps.Select(b => b.DisplayName));
        // A new map in light mode is expected to open on the built-in streets style.
        Assert.Equal(BasemapStyle.ArcGISStreets, map.Map.Basemap?.BasemapStyle);

        // Toggling to dark mode swaps the built-in streets basemap for its night pair, and the
        // selection follows it.
        run.Mode.Toggle();
        Assert.Equal(BasemapStyle.ArcGISStreetsNight, map.Map.Basemap?.BasemapStyle);
        Assert.Equal("arcgis-streets-night", basemaps.SelectedBasemap.EsriId);

        // Choosing the agency basemap applies its style and saves its name to the map preferences.
        basemaps.SelectedBasemap = basemaps.Basemaps.First(b => b.DisplayName == "Agency topo");
        Assert.Equal(BasemapStyle.ArcGISTopographic, map.Map.Basemap?.BasemapStyle);
        Assert.Equal("Agency topo", run.Get<IUserPreferencesService>().GetMapPreferences().BasemapName);

        // A basemap with no light and dark pair stays through a mode change, and the next map
        // opens on the saved choice.
        run.Mode.Toggle();
        Assert.Equal("Agency topo", basemaps.SelectedBasemap.DisplayName);
        // A second map is expected to open on the saved topographic choice.
        Assert.Equal(BasemapStyle.ArcGISTopographic, run.OpenMap().Map.Basemap?.BasemapStyle);
    }

    [Fact]
    public async Task The_agency_feature_layers_are_loaded_onto_the_map_with_their_popup_fields()
    {
        await using var run = new MapViewModelTestHost(_root);
        // The layer DTO carries labels, a refresh interval, popups and one field mapping, each
        // expected to appear on the created feature layer.
        run.Services.MapLayers.Add(new AgencyLayer(new FeatureLayerDto
        {
            Id = "hydrants",
            Url = "https://maps.test/hydrants",
            LabelsVisible = true,
            RefreshInterval = 5,
            IsPopupEnabled = true,
            FieldMappings = new Dictionary<string, string> { ["ADDR"] = "Address" },
        }));
        await run.SignInAsync();

        var map = run.OpenMap();
        // Layers are added asynchronously after the map opens, so the test polls until one is
        // present.
        await Until(() => map.Map.OperationalLayers.Count == 1);

        var layer = Assert.IsType<FeatureLayer>(map.Map.OperationalLayers.Single());
        Assert.Equal(new Uri("https://maps.test/hydrants"), layer.Source);
        // A RefreshInterval of 5 is expected to become five minutes.
        Assert.Equal((true, true, TimeSpan.FromMinutes(5)), (layer.LabelsEnabled, layer.IsPopupEnabled, layer.RefreshInterval));
        // The mapping key becomes the popup field name and its value the field label.
        Assert.Equal(("ADDR", "Address"), (layer.PopupDefinition!.Fields.Single().FieldName, layer.PopupDefinition.Fields.Single().Label));
        // The feature layer controller is also expected to end with HasLayers set, again reached
        // by polling.
        await Until(() => ((MapFeatureLayerController)map.FeatureLayerController).HasLayers);
    }

    [Fact]
    public async Task Selecting_an_incident_centres_the_map_on_it_and_one_selection_spans_all_layers()
    {
        await using var run = new MapViewModelTestHost(_root);
        await run.SignInAsync();
        var context = run.Get<IMapContext>();
        var map = (Core.Mapping.ViewModels.ArcGis.Controller.IMapControllerInternal)context.Controller;
        // Two marker layers on one context: an incident with a position and a unit without one.
        var incidents = Markers(run, context, "Incidents", ("INC-1", CommonMapIcons.IncidentIcon(), s_incident));
        var units = Markers(run, context, "Units", ("A1", CommonMapIcons.UnitIcon(isAssigned: true), null));
        var incident = incidents["INC-1"];
        var selectionChanges = 0;
        // Counts every selection change across all layers; three are expected by the end.
        map.GraphicsLayerController.SelectionChanged += (_, _) => selectionChanges++;

        // Selecting the incident is expected to select it in its layer and set the map's initial
        // viewpoint to its position.
        incident.SelectAndPan();

        Assert.True(incident.IsSelected);
        Assert.Equal([incident], incidents.SelectedItems);
        var centre = Assert.IsType<MapPoint>(map.Map.InitialViewpoint?.TargetGeometry);
        Assert.Equal((s_incident.Longitude, s_incident.Latitude), (centre.X, centre.Y));
        // The map labels each marker with the label it was added with.
        Assert.Equal("INC-1", ((MapGraphic)incident.Graphic).Graphic.Attributes[MapGraphic.LabelAttribute]);
        // Centring on no positions leaves the view where it is.
        map.ViewpointController.SetMapCenter();
        // The same instance, not just an equal one, so the viewpoint target was not replaced.
        Assert.Same(centre, map.Map.InitialViewpoint?.TargetGeometry);
        // A selected marker is drawn on the selection overlay, and layer labels give way to it.
        var selectionOverlay = map.GraphicOverlays.Single(o => o.Id == "SelectionOverlay");
        Assert.Single(selectionOverlay.Graphics);
        Assert.All(map.GraphicOverlays.Where(o => o != selectionOverlay), o => Assert.False(o.LabelsEnabled));

        // Selecting a unit replaces the selection in every layer; a unit with no position does
        // not move the map.
        map.Map.InitialViewpoint = null;
        units["A1"].SelectAndPan();
        Assert.False(incident.IsSelected);
        Assert.Empty(incidents.SelectedItems);
        Assert.Equal([units["A1"].Graphic], map.GraphicsLayerController.SelectedGraphics);
        Assert.Null(map.Map.InitialViewpoint);

        // Clearing is expected to empty the overlay and turn labels back on for every other
        // overlay.
        map.GraphicsLayerController.ClearSelected();
        Assert.Empty(map.GraphicsLayerController.SelectedGraphics);
        Assert.Empty(selectionOverlay.Graphics);
        Assert.All(map.GraphicOverlays.Where(o => o != selectionOverlay), o => Assert.True(o.LabelsEnabled));
        // The three changes are the incident selection, the unit selection and the clear.
        Assert.Equal(3, selectionChanges);

        // Removing a marker takes its graphic off the map, and closing the layer removes it.
        incidents.RemoveAndDestroy("INC-1");
        // The removed marker's graphic is expected to be gone from the layer's selection too.
        Assert.Empty(incidents.Layer.SelectedGraphics);
        Assert.False(incidents.ContainsKey("INC-1"));
        incidents.Destroy();
        // Destroying the layer view model removes its layer from the controller's list.
        Assert.DoesNotContain(incidents.Layer, map.GraphicsLayerController.Layers);
    }

    [Fact]
    public async Task Map_icons_for_incidents_and_units_change_only_when_what_they_show_changes()
    {
        await using var run = new MapViewModelTestHost(_root);
        await run.SignInAsync();
        var units = Markers(run, run.Get<IMapContext>(), "Units", ("A1", CommonMapIcons.UnitIcon(isAssigned: false), null));
        var unit = units["A1"];
        var changes = new List<string?>();
        unit.PropertyChanged += (_, e) => changes.Add(e.PropertyName);

        // Setting an equal icon raises nothing. Icon definitions compare by value, as the equal
        // hash codes below also show.
        unit.IconDefinition = CommonMapIcons.UnitIcon(isAssigned: false);
        Assert.Empty(changes);
        unit.IconDefinition = CommonMapIcons.UnitIcon(isAssigned: true);
        Assert.Equal([nameof(unit.IconDefinition)], changes);

        var assigned = (PipelineMapIconDefinition)unit.IconDefinition;
        Assert.Equal(("#2B56AC", "ic_in_app_incident_police"), (assigned.ShapeColour.Hex, assigned.Image));
        // The assigned unit icon is expected to use a different shape from the incident icon.
        Assert.NotEqual(CommonMapIcons.IncidentIcon().Shape, assigned.Shape);
        Assert.Equal(CommonMapIcons.UnitIcon(isAssigned: true).GetHashCode(), assigned.GetHashCode());

        // Colours from the CAD service come as web hex: shorthand is widened and a trailing alpha
        // moves to the front; anything else falls back to black.
        Assert.Equal("#aabbcc", MapIconColour.FromWebHex("#abc").Hex);
        // The last two hex digits of an eight-digit colour move to the front: #11223344 becomes
        // #44112233.
        Assert.Equal("#44112233", MapIconColour.FromWebHex("#11223344").Hex);
        // Anything that is not hex, such as a colour name, gives black.
        Assert.Equal("#000000", MapIconColour.FromWebHex("red").Hex);
    }

    [Fact]
    public async Task A_route_that_cannot_be_planned_ends_in_error_and_a_cancelled_one_stays_calculating()
    {
        await using var run = new MapViewModelTestHost(_root);
        await run.SignInAsync();
        var routing = run.OpenMap().RoutingController;
        var stateChanges = 0;
        routing.StateChange += (_, _) => stateChanges++;

        // The router returns this result for every solve, so each StartRoute ends with the error
        // set here.
        run.Services.RouteResult = new RouteResult(RouteError.RouteNotFound);
        routing.StartRoute(new NavigationRequest("Incident 42", s_incident));
        Assert.Equal(RoutingState.Error, routing.CurrentRoute.State);
        Assert.Null(routing.CurrentRoute.Route);
        // Calculating, then Error, then the new route itself.
        Assert.Equal(3, stateChanges);

        run.Services.RouteResult = new RouteResult(RouteError.Cancelled);
        // A cancelled solve is expected to leave the route in Calculating rather than Error.
        routing.StartRoute(new NavigationRequest(s_incident));
        Assert.Equal(RoutingState.Calculating, routing.CurrentRoute.State);

        routing.EndRoute();
        Assert.Null(routing.CurrentRoute);
    }

    /// <summary>
    /// Builds one graphics layer view model on the given context and a Marker per item. Each marker
    /// wraps the graphic the layer adds for its id, icon and position (which may be null), and its
    /// model is the id string.
    /// </summary>
    private static MapGraphicsLayerViewModel<Marker> Markers(MapViewModelTestHost run, IMapContext context, string name,
        params (string Id, IMapIconDefinition Icon, GeoCoordinate? Location)[] items)
    {
        var layer = new MapGraphicsLayerViewModel<Marker>();
        layer.Initialize(context, name);
        foreach (var (id, icon, location) in items)
        {
            var marker = new Marker(run.Get<ILogger<Marker>>(), run.Get<IUiContext>());
            marker.Initialize(context, layer.Layer.AddGraphic(id, icon, location), id);
            layer.Add(marker);
        }

        return layer;
    }

    /// <summary>
    /// Polls every 20 ms for up to ten seconds; on timeout the cancelled delay throws and fails the
    /// test.
    /// </summary>
    private static async Task Until(Func<bool> condition)
    {
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10));
        while (!condition())
            await Task.Delay(20, timeout.Token);
    }

    /// <summary>An incident or unit on the map, as the CAD view models show theirs.</summary>
    private sealed class Marker(ILogger logger, IUiContext uiContext) : MapGraphicItemViewModel<string>(logger, uiContext)
    {
        /// <summary>
        /// Id is the model, which Markers sets to the item id.
        /// </summary>
        public override string Id => Model;
    }

    /// <summary>
    /// A basemap known only by name, style id and support flag, with no thumbnail.
    /// </summary>
    private sealed record AgencyBasemap(string DisplayName, string EsriId, bool IsSupported) : IBasemap
    {
        public string ThumbnailUrl => "";
    }

    /// <summary>
    /// A layer identified by its DTO id, which also serves as its name and label. Every such layer
    /// is visible, supported and at order 0, and comparison is ordinal by id.
    /// </summary>
    private sealed record AgencyLayer(LayerDto LayerSpec) : IMapLayerOnline
    {
        public string Id => LayerSpec.Id;
        public string Name => LayerSpec.Id;
        public string Label => LayerSpec.Id;
        public double Order => 0;
        public bool IsVisible => true;
        public double Opacity => 1;
        public double? MaxScale => null;
        public double? MinScale => null;
        public bool IsSupported => true;
        public bool HasLegendInfo => false;
        public bool IsHiddenInWidget => false;
        public int CompareTo(IMapLayer? other) => string.CompareOrdinal(Id, other?.Id);
    }

    private sealed record RouteResult(RouteError? RouteError) : IRouteResult
    {
        /// <summary>
        /// Route is null, so tests give only results that carry an error.
        /// </summary>
        public IRoute Route => null!;
    }
}
