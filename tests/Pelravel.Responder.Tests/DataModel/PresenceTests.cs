/*
 * Tests how the presence service and PresenceInfoViewModel share the user's own presence and the
 * presence of others in a document. The service keeps one pending update, which a sender takes
 * with TryGetPresenceUpdateToSend and acknowledges with SendCompleted. The view model writes to
 * that update and filters pushed updates down to its own section. The second test runs the full
 * session and socket handshake to show what reaches the wire.
 */
using Newtonsoft.Json.Linq;
using Pelravel.Responder.Core.DataModel.Services.Presence;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Comms.WebSocket;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Tests.Media;
using Xunit;

namespace Pelravel.Responder.Tests.DataModel;

public class PresenceTests
{
    [Fact]
    public async Task PresenceSetByAFormSection_IsPendingUntilSent_AndOthersPushedPresenceReachesTheSection()
    {
        using var host = new DataModelViewModelTestHost();
        var presence = host.Get<IPresenceService>();
        var section = new PresenceInfoViewModel(host.Get<IFormViewModelContext>(), PresenceFormElement.ForSection("doc-1", "people", "People"));

        section.SendPresenceInfo(PresenceMode.Viewing);
        var expected = new CurrentUserPresenceInfo(PresenceMode.Viewing, "doc-1", "People");
        // The presence just set is also what a new connection request would carry, before any
        // update is sent.
        Assert.Equal(expected, presence.GetPresenceForConnectionRequest());
        Assert.True(presence.TryGetPresenceUpdateToSend(out var update));
        Assert.Equal(expected, update);
        // SendCompleted with the taken update clears it, so nothing is pending afterwards.
        presence.SendCompleted(update);
        Assert.False(presence.TryGetPresenceUpdateToSend(out _));

        await host.Stream.PushAsync(new PresenceUpdateResponse
        {
            Payload = new PresenceUpdateResponsePayload
            {
                DocumentId = "doc-1",
                PresentUsers =
                [
                    new PresentUser { UserId = "officer-2", DisplayName = "Jane Roe", DocumentMode = DocumentPresenceDocumentMode.Arrow, SectionId = "people" },
                    new PresentUser { UserId = "officer-3", SectionId = "vehicles" },
                ]
            }
        });
        // Only officer-2 shares the section id people, so officer-3 in vehicles is dropped; the
        // Arrow document mode reads as Editing.
        Assert.Equal(("officer-2", PresenceMode.Editing), (section.Presence.Single().UserId, section.Presence.Single().Mode));

        // Leaving the form clears the presence held and leaves the user's leaving to be sent.
        section.ClearPresenceInfo();
        Assert.False(section.HasPresence);
        Assert.True(presence.TryGetPresenceUpdateToSend(out update));
        // A null update stands for having no presence to report.
        Assert.Null(update);
    }

    [Fact]
    public async Task SectionChangedWhileConnected_GoesOutAsAPresenceUpdate_AndClearingSendsNoDocuments()
    {
        using var host = new DataModelViewModelTestHost();
        var presence = host.Get<IPresenceService>();
        var section = host.OpenForm().ViewModel.Fields.OfType<ISectionViewModel>().Single().PresenceInfo;
        // Opened, the form has the user's presence in the whole document, as the records form sets it.
        new PresenceInfoViewModel(host.Get<IFormViewModelContext>(), PresenceFormElement.ForDocument(section.PresenceDocumentInfo.DocumentId))
            .SendPresenceInfo(PresenceMode.Editing);
        // The session start, loading complete and session started notices and a connected socket
        // all come before any presence request goes out.
        await host.Get<IUserSessionService>().StartSessionAsync();
        host.Get<ISessionAwareNotifier>().NotifyLoadingComplete();
        host.Get<ISessionAwareNotifier>().NotifySessionStarted();
        host.Socket.ChangeState(ClientWebSocketState.Connected);
        // Until the connection request is answered, the update waits.
        await Task.Delay(300);
        Assert.Empty(host.Socket.Sent);
        // A ConnectionResponse with result 200 releases the waiting update, and the document-level
        // presence goes out with no section id.
        await host.Stream.PushAsync(new ConnectionResponse { Payload = new MessageResponsePayload { Result = 200 } });
        Assert.Null((string?)Assert.Single(await SentAsync(host, presence))["sectionId"]);

        section.SendPresenceInfo(PresenceMode.Editing);
        var document = Assert.Single(await SentAsync(host, presence));
        // The sectionId sent carries the section label, and Editing goes out as ARROW.
        Assert.Equal((section.PresenceDocumentInfo.DocumentId, section.PresenceDocumentInfo.SectionLabel, "ARROW"),
            ((string?)document["documentId"], (string?)document["sectionId"], (string?)document["documentMode"]));

        section.ClearPresenceInfo();
        // After clearing, a request still goes out, but it lists no documents.
        Assert.Empty(await SentAsync(host, presence));
    }

    /// <summary>The documents of the last request on the socket, once no presence update is pending.</summary>
    private static async Task<JArray> SentAsync(DataModelViewModelTestHost host, IPresenceService presence)
    {
        // Once no update is pending, the last one has been taken for sending, so the newest
        // request on the socket is the one to read.
        await MediaTestHost.UntilAsync(() => !presence.TryGetPresenceUpdateToSend(out _));
        var request = host.Socket.Sent.Last();
        Assert.Equal("PresenceUpdateRequest", request.RequestType);
        return (JArray)JObject.Parse(request.Message)["currentDocuments"]!;
    }
}
