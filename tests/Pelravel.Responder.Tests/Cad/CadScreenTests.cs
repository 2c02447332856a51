/*
 * Each test builds a CadViewModelTestHost over a temporary folder, adds code tables for unit
 * statuses and for the monitor areas of agency north, and signs in. Most tests then book on unit
 * 12A through BookOnAsync, which answers the gateway and distributes the activated session until
 * the session reads BookedOn. The tests drive view models as a user would, push streaming unit and
 * incident events, and check what reached the gateway and what the screens show. Background work
 * is waited for by polling the gateway's received requests or a collection inside
 * CadTestHost.WithinAsync. The status counts, assigned-units map and map-layer tests build their
 * view models directly over Fake.Of objects.
 */
using Microsoft.Extensions.Logging;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.App.Services.Cad.Cad;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Incidents;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Forms;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Units;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.MonitorAreas;
using Pelravel.Responder.App.ViewModels.Cad.Notification;
using Pelravel.Responder.App.ViewModels.Cad.Mapping.Layers;
using Pelravel.Responder.App.ViewModels.Cad.Session;
using Pelravel.Responder.App.ViewModels.Cad.StatusBarItems;
using Pelravel.Responder.App.ViewModels.Cad.Units;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Mapping.Services.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;
using Pelravel.Responder.Core.Mapping.ViewModels.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Core.Preferences.Models.Mapping;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Tests.App;
using Pelravel.Responder.Tests.ViewModels;
using Xunit;
using StreamingUnit = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.Unit;

namespace Pelravel.Responder.Tests.Cad;

/// <summary>
/// The CAD screens as the host registers them, over the CAD services with the gateway answered by
/// the test: booking on, the unit status dialog, an incident's comments and the monitor areas.
/// </summary>
public class CadScreenTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own folder, which Dispose
    /// deletes.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("cadvm-").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    [Fact]
    public async Task BookOn_SendsTheChosenUnitAndCrew_AndShowsTheBookedOnState()
    {
        await using var host = await SignedInAsync();
        // Adds one-code tables for roles and vehicles, so that driver and v-7 are choices the form
        // can hold.
        foreach (var (table, id) in new[] { ("cad.roles", "driver"), ("vehicle", "v-7") })
            host.Cad.CodeTables[table] = new CodeTable { Name = table, Codes = [new Code { Id = id, Code1 = id, Description = id, Attributes = [] }] };
        var state = host.Get<ICadBookOnStateViewModel>();
        var bookOn = host.Get<CadBookOnViewModel>();
        // Showing the dialog creates its form, which LoadFromDto below fills in.
        bookOn.OnShown(new NavigationParameters());
        Assert.True(state.CanBookOn);

        // The form is filled from a DTO instead of field by field; the ids are the codes added
        // above.
        bookOn.Form!.LoadFromDto(new CadBookedOnWithMonitorAreas { UnitNumber = "12A", RoleId = "driver", VehicleId = "v-7", CoverageAreaId = ["area-1"] });
        await BookOnAsync(host, () => bookOn.SubmitCommand.Execute(null));

        // Sent returns the JSON body the gateway received for this method and path. The unit
        // number goes out as callSign and the role as roleKey.
        var sent = host.Cad.Gateway.Sent("POST", "/cad/v1/sessions");
        Assert.Equal(("12A", "driver", "v-7"), ((string?)sent["callSign"], (string?)sent["roleKey"], (string?)sent["vehicleId"]));
        Assert.Equal((true, false, false), (state.IsBookedOn, state.CanBookOn, state.IsBusy));
    }

    [Fact]
    public async Task BookOn_RefusedByTheServer_ShowsTheServersErrorAndCanBeTriedAgain()
    {
        await using var host = await SignedInAsync();
        var state = host.Get<ICadBookOnStateViewModel>();
        // The reply only gives a correlation id; the refusal arrives later as a CAD_ERROR with the
        // same id.
        host.Cad.Gateway.Reply("POST", "/cad/v1/sessions", new { correlationId = "c-refused" });

        // The book-on is started without being awaited, so the refusal can be distributed while it
        // is still pending.
        var bookOn = host.Get<ICadService>().CurrentSession.BookOnAsync(new CadBookOnUserParams { UnitNumber = "12A" }, false);
        // Waits until the gateway has the request, so the error is distributed after the request
        // it answers.
        await CadTestHost.WithinAsync(Task.Run(async () => { while (!host.Cad.Gateway.Received.Any(r => r.Path == "/cad/v1/sessions")) await Task.Delay(10); }));
        await host.Cad.DistributeAsync("CAD_ERROR", new { correlationId = "c-refused", errorCode = "BookOnUserAssignConflict", message = "The user is on another unit" });
        await CadTestHost.WithinAsync(bookOn);

        var toasts = host.Get<IToastNotificationService>().Notifications;
        // The toast may be added after the book-on task ends, so the test waits for it.
        await CadTestHost.WithinAsync(Task.Run(async () => { while (toasts.Count == 0) await Task.Delay(10); }));
        var toast = Assert.Single(toasts);
        Assert.Contains("The user is on another unit", toast.Message);
        // After the refusal the state allows another book-on and is no longer busy.
        Assert.Equal((false, true, false), (state.IsBookedOn, state.CanBookOn, state.IsBusy));
    }

    [Fact]
    public async Task UnitStatus_ShowsTheUnitAndTheChosenStatus_SendsIt_AndTheStatusBarShowsTheServersUpdate()
    {
        await using var host = await SignedInAsync();
        await BookOnAsync(host, () => host.Get<ICadService>().CurrentSession.BookOnAsync(new CadBookOnUserParams { UnitNumber = "12A" }, false));
        // The unit event is for u-1, the booked-on unit, with status AVL.
        await host.Cad.Streaming.PushAddsAsync(UnitEvent("AVL", "e-1"));
        var statusBar = host.Get<IEnumerable<StatusBarItemViewModel>>().OfType<CadSessionStatusBarViewModel>().Single();
        // The status bar is activated before its status abbreviation is read.
        statusBar.Activate();
        var dialog = host.Get<CadUnitStatusUpdateViewModel>();
        dialog.OnShown(new NavigationParameters());
        Assert.Equal("AVL", statusBar.StatusAbbreviation);

        var status = dialog.SimpleForm!.UnitStatus;
        // Picks ENR from the statuses built from the unit status tables that SignedInAsync added.
        status.Value = Assert.Single(status.Statuses, s => s.UnitStatusCode == "ENR").CategorizedUnitStatus.UnitStatus;
        // The title is expected to show both the unit's call sign and its current status.
        Assert.True(dialog.Title.Contains("12A") && dialog.Title.Contains("AVL"), dialog.Title);
        Assert.Contains("ENR", dialog.SubmitButtonLabel);
        host.Cad.Gateway.Reply("PUT", "/cad/v1/units/u-1/status", new { correlationId = "c-status" });
        dialog.SubmitCommand.Execute(null);
        await CadTestHost.WithinAsync(Task.Run(async () => { while (!host.Cad.Gateway.Received.Any(r => r.Method == "PUT")) await Task.Delay(10); }));
        // The server's answer comes back as a new unit event with status ENR and a new etag, and
        // the status bar follows it.
        await host.Cad.Streaming.PushAddsAsync(UnitEvent("ENR", "e-2"));

        // The chosen status goes out as statusKey.
        Assert.Equal("ENR", (string?)host.Cad.Gateway.Sent("PUT", "/cad/v1/units/u-1/status")["statusKey"]);
        Assert.Equal("ENR", statusBar.StatusAbbreviation);
    }

    [Fact]
    public async Task MonitorAreas_TheChosenAreasAreSentToTheServer_OnlyOnceTheChoiceChanges()
    {
        await using var host = await SignedInAsync();
        await BookOnAsync(host, () => host.Get<ICadService>().CurrentSession.BookOnAsync(new CadBookOnUserParams { UnitNumber = "12A" }, false));
        var areas = host.Get<CadMonitorAreasViewModel>();
        // Confirm stays disabled until the chosen areas differ from the session's.
        Assert.False(areas.ConfirmCommand.CanExecute(null));

        // Adding area-2 changes the choice, which enables confirm.
        areas.SelectedAreas.Add(Assert.Single(areas.Areas, a => a.Id == "area-2"));
        host.Cad.Gateway.Reply("PUT", "/cad/v1/sessions/s-1/monitorAreas", new { });
        areas.ConfirmCommand.Execute(null);
        await CadTestHost.WithinAsync(Task.Run(async () => { while (!host.Cad.Gateway.Received.Any(r => r.Method == "PUT")) await Task.Delay(10); }));

        // Only area-2 is sent, as its id rather than its A2 code.
        Assert.Equal(["area-2"], host.Cad.Gateway.Sent("PUT", "/cad/v1/sessions/s-1/monitorAreas")["areaKeys"]!.Values<string>());
    }

    [Fact]
    public async Task MonitorAreas_WithoutAnAreasTable_OpensWithNoAreasToChoose()
    {
        await using var host = await SignedInAsync();
        await BookOnAsync(host, () => host.Get<ICadService>().CurrentSession.BookOnAsync(new CadBookOnUserParams { UnitNumber = "12A" }, false));
        // The areas table is removed after book-on and before the view model is created, so the
        // view model finds no table.
        host.Cad.CodeTables.Remove("cad.jurisdiction.trustedAgencies.areas");

        var areas = host.Get<CadMonitorAreasViewModel>();

        Assert.Empty(areas.Areas);
        Assert.False(areas.ConfirmCommand.CanExecute(null));
    }

    [Fact]
    public async Task UnitStatusCounts_CountAUnitOnceItHasAStatus_AndNoLongerCountUnitsTheListDroppedOrReplaced()
    {
        await using var host = await SignedInAsync();
        var listed = new ObservableCollection<IUpdatableFilteredUnit>();
        // The collection view's CollectionChanged subscriptions are passed on to listed, so
        // changes to listed reach the counts.
        var counts = new GroupedUnitStatuses(host.Get<IUiContext>(), Fake.Of<ICollectionView>(null,
            ("add_CollectionChanged", (Func<object?[], object?>)(args => { listed.CollectionChanged += (NotifyCollectionChangedEventHandler)args[0]!; return null; }))));
        string? status = null;
        EventHandler? updated = null;
        IUpdatableFilteredUnit unit = null!;
        // StatusAbbreviation reads the local status on each call, and the Updated handlers are
        // kept in updated. This lets Report change the status and raise the event as a live unit
        // would.
        unit = Fake.Of<IUpdatableFilteredUnit>(null, ("CallSign", "12A"), ("StatusAbbreviation", (Func<object?[], object?>)(_ => status)),
            ("add_Updated", (Func<object?[], object?>)(args => updated += (EventHandler)args[0]!)),
            ("remove_Updated", (Func<object?[], object?>)(args => updated -= (EventHandler)args[0]!)));
        void Report(string next) { status = next; updated?.Invoke(unit, EventArgs.Empty); }

        listed.Add(unit);
        // The unit is counted only once it reports a status, giving one AVL entry with a count of
        // 1.
        Report("AVL");
        Assert.Equal(("AVL", 1), (Assert.Single(counts.Statuses).Id, counts.Statuses["AVL"].Count));

        listed.Clear();
        // The dropped unit still raises Updated with ENR. If the counts still listened to it, an
        // ENR entry would appear here.
        Report("ENR");
        Assert.Empty(counts.Statuses);

        // The list puts another unit in the dropped unit's place.
        listed.Add(unit);
        // Setting through the indexer raises a Replace change: the new unit with status AVL is
        // counted, and the old one, now out of the list, is not.
        listed[0] = Fake.Of<IUpdatableFilteredUnit>(null, ("CallSign", "14B"), ("StatusAbbreviation", "AVL"));
        Assert.Equal(("AVL", 1), (Assert.Single(counts.Statuses).Id, counts.Statuses["AVL"].Count));
    }

    [Fact]
    public async Task AssignedUnitsMap_AnEntryReplacedByOneForTheSameUnit_KeepsTheUnitOnTheMap()
    {
        await using var host = await SignedInAsync();
        await BookOnAsync(host, () => host.Get<ICadService>().CurrentSession.BookOnAsync(new CadBookOnUserParams { UnitNumber = "12A" }, false));
        await host.Cad.Streaming.PushAddsAsync(UnitEvent("AVL", "e-1"));
        var unit = host.Get<ICadService>().CurrentUnit!;
        // Each call makes a new entry for the same current unit, so the replacement below is a
        // different object for the same unit.
        CadIncidentAssignedUnitViewModel Entry() => new(Fake.Of<ICadIncidentAssignedUnit>(null, ("Unit", unit)), Fake.Of<ICadIncident>(), host.Get<IUiContext>(), host.Get<ICadIdentityService>());
        var entries = new ObservableCollection<CadIncidentAssignedUnitViewModel> { Entry() };
        var map = new AssignedUnitsViewModel(host.Get<IUiContext>(), host.Get<ICadBookOnStateViewModel>());
        // Each graphic the layer adds gets a new id.
        map.Initialize(host.Get<IMapContext>(), Fake.Of<IMapGraphicsLayer>(null,
            ("AddGraphic", (Func<object?[], object?>)(_ => Fake.Of<IMapGraphic>(null, ("Id", Guid.NewGuid().ToString()))))));
        map.Observe(entries);

        entries[0] = Entry();

        // u-1 is still the only key: the replaced entry did not take the unit off the map.
        Assert.Equal(["u-1"], map.Keys);
    }

    [Fact]
    public async Task AddComment_SendsTheTextAndShowsTheServersComment_AnEmptyCommentIsNotSent()
    {
        await using var host = await SignedInAsync();
        var details = await IncidentDetailsAsync(host);
        var comments = details.Comments!;

        // Sending is disabled while the text is empty, so an empty comment is never sent.
        Assert.False(comments.SendCommentCommand.CanExecute(null));
        comments.Text = "Suspect left on foot";
        host.Cad.Gateway.Reply("POST", "/cad/v1/incidents/i-1/dispatches/d-1/comments", new { correlationId = "c-comment" });
        comments.SendCommentCommand.Execute(null);
        await CadTestHost.WithinAsync(Task.Run(async () => { while (!host.Cad.Gateway.Received.Any(r => r.Path.EndsWith("/comments"))) await Task.Delay(10); }));
        // The server's comment comes back as an incident event that adds comment k-1 with a new
        // comments etag.
        await host.Cad.Streaming.PushAddsAsync(new EventResponseIncident
        {
            EntityId = "i-1", Source = "cad", Time = DateTimeOffset.Now, CommentsEtag = "c-1",
            Comments = new EventResponseIncidentCommentsData
            {
                Add = [new IncidentComment { Key = "k-1", Comments = "Suspect left on foot", WhenEntered = DateTimeOffset.Now }]
            }
        });

        Assert.Equal("Suspect left on foot", (string?)host.Cad.Gateway.Sent("POST", "/cad/v1/incidents/i-1/dispatches/d-1/comments")["comments"]);
        Assert.Equal("Suspect left on foot", comments.LastComment?.Comment);
        // The comment appears once, from the pushed event.
        Assert.Equal(1, comments.Count);
    }

    [Fact]
    public async Task PushedComments_EachPushJoinsTheCommentsTheIncidentHolds()
    {
        await using var host = await SignedInAsync();
        var details = await IncidentDetailsAsync(host);

        // Each push uses its key as the comments etag, so each is a new version. Both comments are
        // expected, in the order they were pushed.
        foreach (var (key, text) in new[] { ("k-1", "Suspect left on foot"), ("k-2", "Heading north") })
            await host.Cad.Streaming.PushAddsAsync(new EventResponseIncident
            {
                EntityId = "i-1", Source = "cad", Time = DateTimeOffset.Now, CommentsEtag = key,
                Comments = new EventResponseIncidentCommentsData { Add = [new IncidentComment { Key = key, Comments = text, WhenEntered = DateTimeOffset.Now }] }
            });

        Assert.Equal(["Suspect left on foot", "Heading north"], details.Comments!.Comments.Select(c => c.Comment));
    }

    [Fact]
    public async Task EditingProgress_OpenedWhileAnIncidentEditIsPending_ShowsItPending()
    {
        await using var host = await SignedInAsync();
        await BookOnAsync(host, () => host.Get<ICadService>().CurrentSession.BookOnAsync(new CadBookOnUserParams { UnitNumber = "12A" }, false));
        var located = IncidentEvent();
        // The pushed incident carries a location whose address is 1 High St.
        located.Data.IncidentDetail.Dispatch.Location = new Location { Key = "l-1", Address = new Address { Key = "a-0", FullText = "1 High St" } };
        await host.Cad.Streaming.PushAddsAsync(located);
        var incident = Assert.Single(host.Get<ICadService>().GetCurrentIncidents());
        // The reply gives a correlation id, but no message for it is distributed later, so the
        // test expects the address update to still be in progress.
        host.Cad.Gateway.Reply("PUT", "/cad/v1/incidents/i-1/dispatches/d-1/address", new { correlationId = "c-address" });
        await CadTestHost.WithinAsync(incident.Transactions.UpdateAddressTransaction.ExecuteAsync(new Address { Key = "a-1", FullText = "12 Main St" }));

        // The view model is created only after the edit has started, to check that it reads the
        // pending state it opens into.
        var progress = host.Get<Infrastructure.ViewModels.Factories.IParameterizedViewModelFactory>()
            .CreateViewModel<CadEditingProgressViewModel, ICadIncident>(incident);

        // An address change is expected to count as a location update, not a details update.
        Assert.Equal((false, true), (progress.IsDetailsUpdateInProgress, progress.IsLocationUpdateInProgress));
    }

    [Fact]
    public void MapLayers_AGroupCountsOnlyItsShownLayers_AndTickingALayerOfAnExclusiveGroupSavesItAloneVisible()
    {
        using var views = new ViewModelTestHost();
        // Each layer's name is its id. An unsupported layer stands for one the panel does not
        // show.
        static IMapLayer Layer(string id, bool visible, bool supported = true) =>
            Fake.Of<IMapLayer>(null, ("Id", id), ("Name", id), ("IsVisible", visible), ("IsSupported", supported));
        static IMapGroupLayer Group(string id, MapGroupVisibility visibility, params IMapLayer[] layers) =>
            Fake.Of<IMapGroupLayer>(null, ("Id", id), ("Name", id), ("IsSupported", true), ("GroupVisibility", visibility), ("Layers", layers));
        var saved = new List<LayerSetting>();
        var panel = new LayersAndBasemapsViewModel(views.Get<ILogger<LayersAndBasemapsViewModel>>(), views.Get<IUiContext>(),
            Fake.Of<IMapLayersService>(null, ("Layers", new IMapLayer[]
            {
                Group("beats", MapGroupVisibility.Independent, Layer("beat-1", true), Layer("beat-3d", false, supported: false)),
                Group("shading", MapGroupVisibility.Exclusive, Layer("day", true), Layer("night", false)),
            })),
            Fake.Of<IUserPreferencesService>(null, ("GetMapPreferences", new MapPreferences()),
                ("UpdateLayerPreferences", (Func<object?[], object?>)(args => { saved = ((IEnumerable<LayerSetting>)args[0]!).ToList(); return null; }))));
        panel.Initialize(Fake.Of<IMapController>(null, ("BasemapController", Fake.Of<IBasemapController>(null, ("Basemaps", Array.Empty<IBaseMapViewModel>())))));
        var groups = panel.BasemapsAndLayers.OfType<MapLayerSelectionViewModel>().Single().Items;
        // beats reads selected because beat-1, its only shown layer, is visible. shading reads
        // partly selected (null) because one of its two layers is visible.
        Assert.Equal([true, null], groups.Select(g => g.IsSelected));

        // Ticks night in the exclusive shading group.
        groups[1].Items[1].IsSelected = true;

        // The saved visible settings hold both groups and their visible layers. night replaces day
        // because the group is exclusive, and beat-3d stays hidden.
        Assert.Equal(["beats", "beat-1", "shading", "night"], saved.Where(s => s.IsVisible).Select(s => s.Id));
    }

    /// <summary>
    /// Books on, receives the incident by push and opens its details.
    /// </summary>
    private async Task<CadIncidentDetailsViewModel> IncidentDetailsAsync(CadViewModelTestHost host)
    {
        await BookOnAsync(host, () => host.Get<ICadService>().CurrentSession.BookOnAsync(new CadBookOnUserParams { UnitNumber = "12A" }, false));
        await host.Cad.Streaming.PushAddsAsync(IncidentEvent());
        var details = host.Get<Infrastructure.ViewModels.Factories.IParameterizedViewModelFactory>()
            .CreateViewModel<CadIncidentDetailsViewModel, ICadIncident, INavigationContext>(Assert.Single(host.Get<ICadService>().GetCurrentIncidents()), null!);
        details.Subscribe(this);
        return details;
    }

    private async Task<CadViewModelTestHost> SignedInAsync()
    {
        var host = new CadViewModelTestHost(_root);
        host.Cad.CodeTables["cad.shared.unit.status"] = new CodeTable
        {
            Name = "cad.shared.unit.status",
            Codes =
            [
                new Code { Id = "AVL", Code1 = "AVL", Description = "Available", Attributes = [] },
                new Code { Id = "ENR", Code1 = "ENR", Description = "Enroute", Attributes = [] }
            ]
        };
        // The unit status table is also registered under a second name, with the same codes.
        host.Cad.CodeTables["cad.unit.status"] = host.Cad.CodeTables["cad.shared.unit.status"];
        // Both areas belong to agency north, which is the cadUserAgencyKey of the session that
        // BookOnAsync activates.
        host.Cad.CodeTables["cad.jurisdiction.trustedAgencies.areas"] = new CodeTable
        {
            Name = "cad.jurisdiction.trustedAgencies.areas",
            Codes =
            [
                new Code { Id = "area-1", Code1 = "A1", Description = "Harbour", Attributes = [new CodeAttribute { Name = "agencyKey", Value = "north" }] },
                new Code { Id = "area-2", Code1 = "A2", Description = "Hills", Attributes = [new CodeAttribute { Name = "agencyKey", Value = "north" }] }
            ]
        };
        // Signs in only after the code tables are set.
        await host.Cad.SignInAsync();
        return host;
    }

    /// <summary>
    /// Starts a book-on and answers it as the server does: it takes the request, then distributes
    /// the session it has activated for unit 12A.
    /// </summary>
    private static async Task BookOnAsync(CadViewModelTestHost host, Action start)
    {
        // The POST only gets a correlation id. The GET for the current session answers with
        // activated session s-1 for unit u-1, call sign 12A, agency north and user p-1.
        host.Cad.Gateway.Reply("POST", "/cad/v1/sessions", new { correlationId = "c-on" });
        host.Cad.Gateway.Set("GET", "/cad/v1/sessions/current", new
        {
            sessionStatus = "Activated",
            session = new { sessionId = "s-1", cadUserAgencyKey = "north", unit = new { key = "u-1", callSign = "12A" }, cadUser = new { key = "p-1", alias = "Alice" } }
        });
        start();
        var session = host.Get<ICadService>().CurrentSession;
        await CadTestHost.WithinAsync(Task.Run(async () =>
        {
            // Every 50 ms, once the POST has reached the gateway, distributes CAD_CURRENT_SESSION
            // for s-1 again, until the session reads BookedOn. WithinAsync bounds the wait.
            while (session.CadState != CadState.BookedOn)
            {
                if (host.Cad.Gateway.Received.Any(r => r.Path == "/cad/v1/sessions"))
                    await host.Cad.DistributeAsync("CAD_CURRENT_SESSION", new { sessionId = "s-1", sessionStatus = "Activated" });
                await Task.Delay(50);
            }
        }));
    }

    /// <summary>
    /// A streaming update for unit u-1, call sign 12A and agency north, with the given status and
    /// etag.
    /// </summary>
    private static EventResponseUnit UnitEvent(string status, string etag) => new()
    {
        EntityId = "u-1", Source = "cad", Time = DateTimeOffset.Now, Etag = etag,
        Data = new EventResponseUnitData { UnitDetail = new StreamingUnit { Key = "u-1", CallSign = "12A", AgencyKey = "north", StatusKey = status } }
    };

    /// <summary>
    /// Incident i-1 with dispatch d-1, the ids in the gateway paths
    /// /cad/v1/incidents/i-1/dispatches/d-1 that the comment and address tests use.
    /// </summary>
    private static EventResponseIncident IncidentEvent() => new()
    {
        EntityId = "i-1", Source = "cad", Time = DateTimeOffset.Now, Etag = "e-1",
        Data = new EventResponseIncidentData
        {
            IncidentDetail = new SingleDispatchIncident
            {
                Key = "i-1", Alias = "I-100",
                Dispatch = new DispatchableIncident { Key = "d-1", AgencyKey = "north", Nature = new Nature { Description = "Alarm" } }
            }
        }
    };
}
