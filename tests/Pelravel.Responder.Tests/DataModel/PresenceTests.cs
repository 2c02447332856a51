using Pelravel.Responder.Core.DataModel.Services.Presence;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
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
        Assert.Equal(expected, presence.GetPresenceForConnectionRequest());
        Assert.True(presence.TryGetPresenceUpdateToSend(out var update));
        Assert.Equal(expected, update);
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
        Assert.Equal(("officer-2", PresenceMode.Editing), (section.Presence.Single().UserId, section.Presence.Single().Mode));

        // Leaving the form clears the presence held and leaves the user's leaving to be sent.
        section.ClearPresenceInfo();
        Assert.False(section.HasPresence);
        Assert.True(presence.TryGetPresenceUpdateToSend(out update));
        Assert.Null(update);
    }
}
