/*
 * End-to-end tests of the CAD services running in CadTestHost. Each test signs in a fresh host and
 * queues or sets gateway replies. It then drives a service call and plays the server's side,
 * either as streaming pushes or as distributed changes. Finally it checks the request body through
 * Gateway.Sent and the state that results in the models and the incident store. BookOnAsync and
 * UntilAsync handle the order the server may use, in which a session change can arrive before the
 * answer to the request that caused it.
 */
using System.Globalization;
using System.Net;
using Pelravel.Responder.App.Services.Cad.Cad;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Notifications;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions.Values;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.Repositories;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.App.Services.Global.Notifications;
using Xunit;
using StreamingUnit = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.Unit;
using SingleDispatchIncident = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.SingleDispatchIncident;
using Address = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.Address;
using Location = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.Location;

namespace Pelravel.Responder.Tests.Cad;

public class CadTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance of the test class for each test, so each test gets its own
    /// temporary directory under which CadTestHost roots its storage.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("cad-").FullName;

    /// <summary>
    /// This runs after the test method returns, by which point the test's `await using` host has
    /// already unloaded its session storage and disposed its services. The recursive delete removes
    /// everything the storage wrote.
    /// </summary>
    public void Dispose() => Directory.Delete(_root, true);

    [Fact]
    public async Task BookOn_SendsTheUnitAndCrew_TheSessionIsBookedOnUntilBookOffEndsIt()
    {
        await using var host = await SignedInAsync();
        // The session object is taken before book-on and read again after book-on and after
        // book-off. The asserts therefore expect the same CurrentSession object to carry both
        // state changes.
        var session = host.Get<ICadService>().CurrentSession;

        await BookOnAsync(host);

        // Sent parses the body of the last POST to this path. The tuple below maps UnitNumber to
        // callSign, RoleId to roleKey, VehicleId to vehicleId, the first CoverageAreaId to
        // assignment.areaKeys[0], and the host's DeviceId to deviceId.
        var sent = host.Gateway.Sent("POST", "/cad/v1/sessions");
        Assert.Equal(("12A", "driver", "v-7", "area-1", CadTestHost.DeviceId),
            ((string?)sent["callSign"], (string?)sent["roleKey"], (string?)sent["vehicleId"], (string?)sent["assignment"]!["areaKeys"]![0], (string?)sent["deviceId"]));
        // The ids s-1 and u-1 come from the current-session reply that BookOnAsync set, not from
        // the book-on request.
        Assert.Equal((CadState.BookedOn, "s-1", "u-1"), (session.CadState, session.Session?.Id, host.Get<ICadService>().CurrentUnit?.UnitId));

        host.Gateway.Reply("POST", "/cad/v1/sessions/s-1/bookOff", new { correlationId = "c-off" });
        // Set drops the Activated reply queued by BookOnAsync, so any session fetch made from here
        // on sees the deactivated status.
        host.Gateway.Set("GET", "/cad/v1/sessions/current", new { sessionStatus = "DeactivatedUnchangedLocation" });
        var bookOff = session.Session!.BookOffAsync(false);
        // The deactivation change is distributed repeatedly until BookOffAsync completes, because
        // the first copy may arrive before the bookOff request has been answered.
        await UntilAsync(() => host.DistributeAsync("CAD_CURRENT_SESSION", new { sessionStatus = "DeactivatedUnchangedLocation" }), bookOff);

        Assert.True((await bookOff).Success);
        Assert.Equal((CadState.BookedOff, null), (session.CadState, session.Session));
    }

    [Fact]
    public async Task UnitStatusChange_IsSentAndTheServersUpdateIsAppliedToTheCurrentUnit()
    {
        await using var host = await SignedInAsync();
        await BookOnAsync(host);
        // The first unit event gives the current unit u-1 the status AVL with etag e-1, before any
        // update is requested.
        await host.Streaming.PushAddsAsync(UnitEvent("AVL", "e-1"));
        var updates = host.Get<ICurrentUnitUpdateService>();
        host.Gateway.Reply("PUT", "/cad/v1/units/u-1/status", new { correlationId = "c-status" });

        await CadTestHost.WithinAsync(updates.UpdateUnitStatusAsync(new UnitStatusUpdate { StatusKey = "ENR", Comment = "on my way" }));
        // The call returns once the PUT has been answered, but the update stays in progress until
        // the server's own unit change arrives.
        Assert.True(updates.IsUpdateInProgress);
        // A new etag, e-2, and the status ENR stand for the server applying the update. "Enroute"
        // in the assert below is the description of ENR in the unit-status table that
        // SignedInAsync adds.
        await host.Streaming.PushAddsAsync(UnitEvent("ENR", "e-2"));

        var sent = host.Gateway.Sent("PUT", "/cad/v1/units/u-1/status");
        Assert.Equal(("ENR", "on my way"), ((string?)sent["statusKey"], (string?)sent["comment"]));
        Assert.Equal(("Enroute", false, false), (host.Get<ICadService>().CurrentUnit!.Status?.Description, updates.IsUpdateInProgress, updates.HasError));
    }

    [Fact]
    public async Task IncidentUpdates_PushedByTheServer_UpdateTheModelAndTheStoreOnceEachInOrder()
    {
        await using var host = await SignedInAsync();
        await host.Streaming.PushAddsAsync(IncidentEvent("e-1", "Alarm"));
        var incident = Assert.Single(host.Get<ICadService>().GetCurrentIncidents());
        // The handler is attached after the first add, so it counts only the two later pushes.
        // Each push reuses EntityId i-1 and is therefore an update, not a new incident.
        var changes = 0;
        incident.ContentsChanged += (_, _) => changes++;

        await host.Streaming.PushAddsAsync(IncidentEvent("e-2", "Burglary"));
        await host.Streaming.PushAddsAsync(IncidentEvent("e-3", "Robbery"));

        // Three pushes for the same incident leave a single stored record, and that record holds
        // the latest etag and nature.
        var stored = Assert.Single(await host.Get<ICadIncidentRepository>().GetAllAsync());
        // Two changes means one change per update. I-100 is the Alias that IncidentEvent sets.
        Assert.Equal((2, "e-3", "Robbery", "I-100"), (changes, incident.ETag, incident.Nature.Description, incident.IncidentNumber));
        Assert.Equal(("e-3", "Robbery"), (stored.ETag, stored.Dto!.IncidentDetail!.Dispatch.Nature.Description));
    }

    [Fact]
    public async Task AddComment_IsSentAndTheServersCommentShowsOnTheIncident()
    {
        await using var host = await SignedInAsync();
        await BookOnAsync(host);
        await host.Streaming.PushAddsAsync(IncidentEvent("e-1", "Alarm"));
        var incident = Assert.Single(host.Get<ICadService>().GetCurrentIncidents());
        var comment = incident.Transactions.AddCommentTransaction;
        // The path is built from the incident key i-1 and the dispatch key d-1 that IncidentEvent
        // uses.
        host.Gateway.Reply("POST", "/cad/v1/incidents/i-1/dispatches/d-1/comments", new { correlationId = "c-comment" });

        await CadTestHost.WithinAsync(comment.ExecuteAsync(new CommentTransactionValue("Suspect left on foot", true)));
        Assert.True(comment.IsInProgress);
        // This push carries only a comments delta under CommentsEtag, with no incident Data. The
        // comment appears from this delta and ends the transaction that was in progress.
        await host.Streaming.PushAddsAsync(new EventResponseIncident
        {
            EntityId = "i-1", Source = "cad", Time = DateTimeOffset.Now, CommentsEtag = "c-1",
            Comments = new EventResponseIncidentCommentsData
            {
                Add = [new IncidentComment { Key = "k-1", Comments = "Suspect left on foot", IsPriority = true, WhenEntered = DateTimeOffset.Now }]
            }
        });

        var sent = host.Gateway.Sent("POST", "/cad/v1/incidents/i-1/dispatches/d-1/comments");
        Assert.Equal(("Suspect left on foot", true), ((string?)sent["comments"], (bool?)sent["isPriority"]));
        var shown = Assert.Single(incident.Comments.Values);
        Assert.Equal(("Suspect left on foot", true, false, false), (shown.Comment, shown.IsPriority, comment.IsInProgress, comment.HasError));
    }

    [Fact]
    public async Task FailedTransactions_ReportTheErrorTheServerGives()
    {
        await using var host = await SignedInAsync();
        await BookOnAsync(host);
        await host.Streaming.PushAddsAsync(IncidentEvent("e-1", "Alarm"));
        var incident = Assert.Single(host.Get<ICadService>().GetCurrentIncidents());
        var notifications = new List<IncidentNotificationEventArgs>();
        host.Get<IIncidentNotificationService>().NotificationReceived += (_, args) => notifications.Add(args);
        // A 400 answer whose body carries errorCode and message. The asserts below expect the
        // message as the transaction's Error and an Error notification tagged AddComment.
        host.Gateway.Reply("POST", "/cad/v1/incidents/i-1/dispatches/d-1/comments",
            new { errorCode = "IncidentAlreadyClosed", message = "The incident is closed" }, HttpStatusCode.BadRequest);

        var comment = incident.Transactions.AddCommentTransaction;
        await CadTestHost.WithinAsync(comment.ExecuteAsync(new CommentTransactionValue("Too late", false)));

        Assert.Equal((true, "The incident is closed"), (comment.HasError, comment.Error));
        // Last takes the newest notification, which is the one raised by this failure.
        var error = notifications.Last();
        Assert.Equal((NotificationType.Error, IncidentTransactionType.AddComment), (error.Type, error.TransactionType));

        // A book-on that the CAD server refuses reports the server's error code and leaves the
        // session that stands.
        host.Gateway.Set("POST", "/cad/v1/sessions", new { correlationId = "c-refused" });
        var session = host.Get<ICadService>().CurrentSession;
        // Counting the received requests lets the loop below wait until the book-on POST has
        // actually been sent. Only then is the refusal with the matching correlation id
        // distributed.
        var requests = host.Gateway.Received.Count;
        var bookOn = session.BookOnAsync(new CadBookOnUserParams { UnitNumber = "12A" }, false);
        await CadTestHost.WithinAsync(Task.Run(async () => { while (host.Gateway.Received.Count == requests) await Task.Delay(10); }));
        await host.DistributeAsync("CAD_ERROR", new { correlationId = "c-refused", errorCode = "BookOnUserAssignConflict", message = "The user is on another unit" });
        await CadTestHost.WithinAsync(bookOn);

        var result = session.GetLastResult();
        Assert.Equal((false, ApiErrorErrorCode.BookOnUserAssignConflict, "The user is on another unit"), (result.Success, result.ErrorCode, result.Message));
        // The refused book-on leaves in place session s-1, which came from the earlier successful
        // book-on.
        Assert.Equal((CadState.BookedOn, "s-1"), (session.CadState, session.Session?.Id));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task AUnitLocation_ThatArrivesBeforeItsUnit_IsAppliedWhenTheUnitArrives_UnlessWithdrawnBefore(bool withdrawn)
    {
        await using var host = await SignedInAsync();

        // The location arrives keyed by call sign 12A and unit key u-1 while no unit exists yet,
        // so it has to be held until the unit arrives.
        await host.Streaming.PushAddsAsync(new EventResponseUnitLocation
        {
            EntityId = "12A", Source = "cad", Time = DateTimeOffset.Now,
            Data = new UnitLocation { CallSignId = "12A", CadUnitKey = "u-1", Latitude = 47.6, Longitude = -122.3 }
        });
        if (withdrawn)
        {
            // The removal names the same EntityId and the UnitLocation type, which withdraws the
            // held location before the unit arrives.
            await host.Streaming.PushAsync(new EventChanges { Payload = new EventChangesPayload { RemoveCad = [new RemoveEventResponse { EntityId = "12A", Type = RemoveEventResponseType.UnitLocation }] } });
        }

        await host.Streaming.PushAddsAsync(UnitEvent("AVL", "e-1"));

        var unit = Assert.Single(host.Get<ICadService>().GetCurrentUnits());
        Assert.Equal(withdrawn ? ((double, double)?)null : (47.6, -122.3), unit.Location is { } location ? (location.Latitude, location.Longitude) : null);
    }

    [Fact]
    public async Task AUnitsReportedPosition_IsReadAlikeUnderACommaDecimalCulture()
    {
        await using var host = await SignedInAsync();
        var unitEvent = UnitEvent("AVL", "e-1");
        unitEvent.Data.UnitDetail.CurrentLocation = new Address_2 { Latitude = "47.6", Longitude = "-122.3" };
        var culture = CultureInfo.CurrentCulture;
        // de-DE uses a comma as its decimal separator. "47.6" would therefore be misread by
        // culture-sensitive parsing while the push's handlers run under this culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            await host.Streaming.PushAddsAsync(unitEvent);
        }
        finally
        {
            // Restoring the culture in finally keeps the rest of the test, and anything run after
            // it, from running under de-DE.
            CultureInfo.CurrentCulture = culture;
        }

        var unit = Assert.Single(host.Get<ICadService>().GetCurrentUnits());
        Assert.Equal((47.6, -122.3), (unit.Location?.Latitude, unit.Location?.Longitude));
    }

    [Fact]
    public async Task ARefusalRepeatedBeforeItsRequestIsRegistered_IsKeptAndFailsTheBookOn()
    {
        await using var host = await SignedInAsync();
        // Both refusals are distributed before any book-on request exists. The result reports the
        // second message, so a repeated refusal replaces the earlier one while it waits for its
        // request.
        await host.DistributeAsync("CAD_ERROR", new { correlationId = "c-early", errorCode = "BookOnUserAssignConflict", message = "The user is on another unit" });
        await host.DistributeAsync("CAD_ERROR", new { correlationId = "c-early", errorCode = "BookOnUserAssignConflict", message = "The user is still on another unit" });
        host.Gateway.Reply("POST", "/cad/v1/sessions", new { correlationId = "c-early" });

        var session = host.Get<ICadService>().CurrentSession;
        await CadTestHost.WithinAsync(session.BookOnAsync(new CadBookOnUserParams { UnitNumber = "12A" }, false));

        var result = session.GetLastResult();
        Assert.Equal((false, "The user is still on another unit"), (result.Success, result.Message));
    }

    [Fact]
    public async Task ASessionStillWithoutAUnit_IsTakenWithNoCurrentUnit()
    {
        await using var host = await SignedInAsync();
        // The session has a user but no unit key yet, which is the Activating state.
        host.Gateway.Set("GET", "/cad/v1/sessions/current", new
        {
            sessionStatus = "Activating",
            session = new { sessionId = "s-2", cadUserAgencyKey = "north", cadUser = new { key = "p-1", alias = "Alice" } }
        });

        await host.DistributeAsync("CAD_CURRENT_SESSION", new { sessionId = "s-2", sessionStatus = "Activating" });

        var session = host.Get<ICadService>().CurrentSession.Session;
        Assert.Equal(("s-2", null), (session?.Id, session?.CurrentUnit?.Unit));
    }

    [Fact]
    public async Task APrimaryUnitMissingFromTheAssignedList_StaysAssignedAcrossUpdatesAndLeavesWithTheIncident()
    {
        await using var host = await SignedInAsync();
        // The unit appears only as the dispatch's PrimaryUnit. IncidentEvent gives no
        // assigned-unit list.
        var primary = new UnitFeed { Key = "u-2", CallSign = "12B", AgencyKey = "north" };
        await host.Streaming.PushAddsAsync(IncidentEvent("e-1", "Alarm", primary));
        var incident = Assert.Single(host.Get<ICadService>().GetCurrentIncidents());
        var removed = new List<string>();
        incident.AssignedUnits.AssignmentsChanged += (_, args) => removed.AddRange(args.RemovedUnits.Select(x => x.Key));

        // An update that still names u-2 only as primary must not report it as removed from the
        // assignments.
        await host.Streaming.PushAddsAsync(IncidentEvent("e-2", "Burglary", primary));

        Assert.Empty(removed);
        Assert.Equal("12B", incident.AssignedUnits.PrimaryUnit?.CallSign);

        // Removing incident i-1 must clear both the assignment view and the unit view of the
        // primary unit.
        await host.Streaming.PushAsync(new EventChanges { Payload = new EventChangesPayload { RemoveCad = [new RemoveEventResponse { EntityId = "i-1", Type = RemoveEventResponseType.Incident }] } });

        Assert.Equal((false, null, null), (incident.AssignedUnits.HasAssignedUnits, incident.AssignedUnits.PrimaryUnit, incident.Units.PrimaryUnit));
    }

    [Fact]
    public async Task PriorityOrderAndCaseNumbers_FollowTheAgencysProvisioning_AsItArrives()
    {
        await using var host = await SignedInAsync();
        var incidentEvent = IncidentEvent("e-1", "Alarm");
        incidentEvent.Data.IncidentDetail.Dispatch.Priority = "P1";
        incidentEvent.Data.IncidentDetail.Dispatch.ReportNumbers = [new ReportNumber { Key = "r-1", Alias = "R-1" }];
        await host.Streaming.PushAddsAsync(incidentEvent);
        var incident = Assert.Single(host.Get<ICadService>().GetCurrentIncidents());
        // With no agency provisioning received yet, priority P1 has order 0.
        Assert.Equal(0, incident.Priority.Order);

        // Report numbers that are not case numbers: the agency names no case number setting.
        host.Gateway.Set("GET", "/cad/v2/provisioning", new
        {
            agencies = new[] { new { agencyKey = "north", reportNumbers = "ReportNumbers", priorities = new[] { new { priorityValue = "P1", order = 3 } } } },
            irfs = Array.Empty<object>()
        });
        // The configuration change makes the client fetch provisioning again. The order 3 for P1
        // then applies to the incident that already exists.
        await host.DistributeAsync("CAD_CONFIGURATION", new { });

        Assert.Equal((3, false), (incident.Priority.Order, incident.ReportNumbers.HasCaseNumbers));
    }

    private async Task<CadTestHost> SignedInAsync()
    {
        var host = new CadTestHost(_root);
        // The unit-status table is added before sign-in. The fake code-table service reads
        // CodeTables when it is called, and UnitEvent statuses resolve against this table.
        host.CodeTables["cad.shared.unit.status"] = new CodeTable
        {
            Name = "cad.shared.unit.status",
            Codes =
            [
                new Code { Id = "AVL", Code1 = "AVL", Description = "Available", Attributes = [] },
                new Code { Id = "ENR", Code1 = "ENR", Description = "Enroute", Attributes = [] }
            ]
        };
        await host.SignInAsync();
        return host;
    }

    /// <summary>
    /// Books unit 12A on with its crew's role and vehicle, as the book-on form sends it: the server
    /// answers the request, then distributes the session it has activated.
    /// </summary>
    private static async Task BookOnAsync(CadTestHost host)
    {
        // Reply queues the book-on answer, and Set makes the current-session fetch return
        // Activated with session s-1, unit u-1 and call sign 12A.
        host.Gateway.Reply("POST", "/cad/v1/sessions", new { correlationId = "c-on" });
        host.Gateway.Set("GET", "/cad/v1/sessions/current", new
        {
            sessionStatus = "Activated",
            session = new { sessionId = "s-1", cadUserAgencyKey = "north", unit = new { key = "u-1", callSign = "12A" }, cadUser = new { key = "p-1", alias = "Alice" } }
        });
        var bookOn = host.Get<ICadService>().CurrentSession.BookOnAsync(new CadBookOnUserParams
        {
            UnitNumber = "12A", RoleId = "driver", VehicleId = "v-7", CoverageAreaId = ["area-1"]
        }, false);
        // The activation is distributed repeatedly until BookOnAsync completes, since a copy sent
        // before the POST is answered may not complete it.
        await UntilAsync(() => host.DistributeAsync("CAD_CURRENT_SESSION", new { sessionId = "s-1", sessionStatus = "Activated" }), bookOn);
        await bookOn;
    }

    /// <summary>
    /// The etag lets tests tell successive versions of unit u-1 apart.
    /// </summary>
    private static EventResponseUnit UnitEvent(string status, string etag) => new()
    {
        EntityId = "u-1", Source = "cad", Time = DateTimeOffset.Now, Etag = etag,
        Data = new EventResponseUnitData { UnitDetail = new StreamingUnit { Key = "u-1", CallSign = "12A", AgencyKey = "north", StatusKey = status } }
    };

    /// <summary>
    /// The keys are fixed: incident i-1, dispatch d-1, agency north. Only the etag, the nature and
    /// the optional primary unit vary between calls.
    /// </summary>
    private static EventResponseIncident IncidentEvent(string etag, string nature, UnitFeed? primaryUnit = null) => new()
    {
        EntityId = "i-1", Source = "cad", Time = DateTimeOffset.Now, Etag = etag,
        Data = new EventResponseIncidentData
        {
            IncidentDetail = new SingleDispatchIncident
            {
                Key = "i-1", Alias = "I-100",
                Dispatch = new DispatchableIncident
                {
                    Key = "d-1", AgencyKey = "north", Nature = new Nature { Description = nature }, PrimaryUnit = primaryUnit,
                    Location = new Location { Key = "l-1", Address = new Address { FullText = "1 Main St", Latitude = "47.6", Longitude = "-122.3" } }
                }
            }
        }
    };

    /// <summary>
    /// Repeats what the server sends until the task waiting for it completes: a change can reach
    /// the client before the answer to the request that caused it.
    /// </summary>
    private static async Task UntilAsync(Func<Task> send, Task done)
    {
        // Each attempt sends once and then waits up to 50 ms for done. The loop stops as soon as
        // done completes or after 10 seconds.
        var deadline = DateTime.UtcNow.AddSeconds(10);
        while (!done.IsCompleted && DateTime.UtcNow < deadline)
        {
            await send();
            await Task.WhenAny(done, Task.Delay(50));
        }

        // This gives done a further 10 seconds. It rethrows done's exception if it failed, or
        // throws TimeoutException if it has still not completed.
        await CadTestHost.WithinAsync(done);
    }
}
