/*
 * Checks the request that IConnectionRequestFactory builds for the streaming gateway. Every
 * service the factory reads is registered as a Fake.Of object, whose named members return fixed
 * values or run a given function. The test sets distribution indexes, device, host and install
 * info, the last online sign-in time, the user's presence, the current CAD incidents and units,
 * the CAD subscriptions and the existing BOLOs. It then reads each part of the payload back and
 * checks which incidents and units the payload lists as held.
 */
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.App.Services.Bolo.Services;
using Pelravel.Responder.App.Services.Cad.Models.Hazards;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Subscriptions;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.DataModel.Services.Presence;
using Pelravel.Responder.Core.Distribution.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.HostInfo;
using Pelravel.Responder.Infrastructure.Identity.User;
using Xunit;

namespace Pelravel.Responder.Tests.App;

public class StreamingTests
{
    /// <summary>
    /// A fixed instant, so the payload's LastOnlineAuthTime can be compared exactly.
    /// </summary>
    private static readonly DateTimeOffset s_lastAuth = new(2026, 3, 1, 8, 0, 0, TimeSpan.Zero);

    /// <summary>
    /// The sub-collection etags are built from the id: id i1 gives c-i1, h-i1 and p-i1. The one
    /// comment lets the payload's comments count be checked as 1.
    /// </summary>
    private static ICadIncident Incident(string id, string etag) => Fake.Of<ICadIncident>(null,
        ("IncidentId", id), ("ETag", etag),
        ("Comments", Fake.Of<ICadIncidentComments>(null, ("Etag", "c-" + id), ("Values", new List<ICadIncidentComment> { Fake.Of<ICadIncidentComment>() }))),
        ("Hazards", Fake.Of<ICadPremiseHazards>(null, ("Etag", "h-" + id))),
        ("PreviousIncidents", Fake.Of<ICadIncidentPreviousIncidents>(null, ("Etag", "p-" + id))));

    /// <summary>
    /// The etag may be null, for a unit the device holds no version of.
    /// </summary>
    private static ICadUnit Unit(string id, string? etag) => Fake.Of<ICadUnit>(null, ("UnitId", id), ("ETag", etag));

    [Fact]
    public void The_connection_request_carries_the_device_session_presence_subscriptions_and_what_the_device_already_holds()
    {
        // held is used both among the current incidents and in the subscriptions, so one object
        // sits in both lists.
        var held = Incident("i1", "e1");
        var unitWithoutEtag = Unit("u2", null);
        using var host = new AppTestHost(configure: s => s
            .AddSingleton(Fake.Of<IDeviceService>(null, ("DeviceInfo", Fake.Of<IDevice>(null, ("Id", "device-1"),
                ("HostInfo", Fake.Of<IHostInfo>(null, ("Description", "MDT 7")))))))
            .AddSingleton(Fake.Of<IAppInstallInfoService>(null, ("AppInstallationInfo", Fake.Of<IAppInstallInfo>(null, ("AppInstallId", "install-1")))))
            .AddSingleton(Fake.Of<IDistributionLatestIndexService>(null, ("LatestUserIndex", "17"), ("LatestTenantIndex", "40")))
            .AddSingleton(Fake.Of<IIdentitySource>(null, ("LastOnlineAuthTime", s_lastAuth)))
            .AddSingleton(Fake.Of<IPresenceService>(null, ("GetPresenceForConnectionRequest", (CurrentUserPresenceInfo?)new CurrentUserPresenceInfo(PresenceMode.Editing, "doc-1", "sec-1"))))
            .AddSingleton(Fake.Of<ICadService>(null,
                ("GetCurrentIncidents", new List<ICadIncident> { held, Incident("i2", "") }),
                ("GetCurrentUnits", new List<ICadUnit> { Unit("u1", "ue1"), unitWithoutEtag })))
            .AddSingleton(Fake.Of<ICadSubscriptions>(null, ("GetSubscriptions", (Func<object?[], object?>)(args =>
            {
                // GetSubscriptions hands its lists back through its first two arguments, so the
                // function writes them into args: the incidents and the units whose details are
                // subscribed.
                args[0] = new List<ICadIncident> { held };
                args[1] = new List<ICadUnit> { unitWithoutEtag };
                return null;
            }))))
            .AddSingleton(Fake.Of<IBoloService>(null, ("GetExistingBolos", new List<ExistingBolo> { new() { Id = "b1", Etag = "be1" } }))));

        var factory = host.Get<IConnectionRequestFactory>();
        var request = factory.CreateRequest();
        var payload = request.Payload;

        // Each CreateRequest call is expected to make a new request id.
        Assert.NotEqual(factory.CreateRequest().RequestId, request.RequestId);
        // The distribution indexes are passed through as the strings the service gives.
        Assert.Equal(("17", "40"), (payload.Distribution.UserStartIndex, payload.Distribution.TenantStartIndex));
        Assert.Equal(("device-1", "MDT 7", "install-1", s_lastAuth),
            (payload.DeviceInfo.DeviceId, payload.DeviceInfo.DeviceAlias, payload.DeviceInfo.AppInstallId, payload.DeviceInfo.LastOnlineAuthTime));
        var document = Assert.Single(payload.DocumentPresence.CurrentDocuments);
        // Editing presence is expected to come out as the Arrow document mode, with the document
        // and section ids unchanged.
        Assert.Equal(("doc-1", "sec-1", DocumentPresenceDocumentMode.Arrow), (document.DocumentId, document.SectionId, document.DocumentMode));
        // The additional subscriptions come from ICadSubscriptions: i1 for incident details and u2
        // for unit details.
        Assert.Equal(["i1"], payload.Events.Cad.AdditionalSubscriptions.IncidentDetails);
        Assert.Equal(["u2"], payload.Events.Cad.AdditionalSubscriptions.UnitDetails);
        var incident = Assert.Single(payload.Events.Cad.Existing.Incidents);
        // Each etag of i1 is taken from the matching sub-collection, and CommentsCount is the one
        // comment in Values.
        Assert.Equal(("i1", "e1", "c-i1", 1, "h-i1", "p-i1"),
            (incident.Id, incident.Etag, incident.CommentsEtag, incident.CommentsCount, incident.PremHazardsEtag, incident.PrevIncidentsEtag));
        Assert.Equal(("u1", "ue1"), (Assert.Single(payload.Events.Cad.Existing.Units).Id, payload.Events.Cad.Existing.Units.Single().Etag));
        Assert.Equal("b1", Assert.Single(payload.Bolos.Existing).Id);
    }
}
