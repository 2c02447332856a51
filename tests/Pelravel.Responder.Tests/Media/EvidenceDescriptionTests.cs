/*
 * Runs the media components in a MediaTestHost to follow a description typed on an evidence item.
 * The text is stored with send status Unsent while the item has no evidence id, and no request is
 * made. Once an evidence id arrives, the test waits for the single PUT and checks its JSON body.
 */
using System.Net;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models.Description;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Repositories;
using Xunit;

namespace Pelravel.Responder.Tests.Media;

/// <summary>
/// A description typed on an evidence item, through the media part as the host registers it: it is
/// saved on the device, then sent once the item has its evidence id.
/// </summary>
public class EvidenceDescriptionTests : IDisposable
{
    /// <summary>
    /// Each test instance gets a fresh temporary directory for storage, and Dispose deletes it with
    /// everything under it.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("media-").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    [Fact]
    public async Task ADescription_IsSavedAndThenSentOnceTheEvidenceIdIsKnown()
    {
        await using var host = new MediaTestHost(_root, s => s.AddMediaComponents());
        // The gateway has only this route; any other request would be answered 404 but still
        // recorded.
        host.Gateway.Reply("PUT", "/v1/files/ev-8/description", HttpStatusCode.NoContent);
        await host.SignInAsync();
        var item = (IInternalEvidenceItem)host.Get<IEvidenceService>().GetOrCreateItem("att-8", EvidenceType.Photo);

        item.SetDescription("Broken rear window");
        await MediaTestHost.UntilAsync(() => item.DescriptionSaveStatus == DescriptionSaveStatus.Saved);
        var saved = await host.Get<IDescriptionRepository>().GetAsync("att-8");
        Assert.Equal(("Broken rear window", DescriptionSendStatus.Unsent), (saved.Description, saved.SendStatus));
        // Requests lists every request received, matched or not, so an empty list shows that
        // saving the description made no call at all.
        Assert.Empty(host.Gateway.Requests);

        // Giving the item evidence id "ev-8" is what lets the pending description go out to the
        // route registered above.
        item.UpdateFromDto(EvidenceKey.FromEvidence("ev-8", null));
        await MediaTestHost.UntilAsync(() => item.DescriptionSendStatus == DescriptionSendStatus.Sent);

        var (request, body) = Assert.Single(host.Gateway.Received);
        Assert.Equal("PUT /v1/files/ev-8/description", request);
        // The deviceId and appInstallId in the body come from the device and install services the
        // host registers.
        Assert.Equal("""{"description":"Broken rear window","deviceId":"device-1","appInstallId":"install-1"}""", Encoding.UTF8.GetString(body));
    }
}
