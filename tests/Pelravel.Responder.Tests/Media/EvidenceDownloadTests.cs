using System.Net;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Repositories;
using Xunit;

namespace Pelravel.Responder.Tests.Media;

/// <summary>
/// Evidence held on the server, through the media part as the host registers it: an item named by
/// a record is filled in from the record, and its forms are downloaded when asked for.
/// </summary>
public class EvidenceDownloadTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("media-").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    [Fact]
    public async Task AThumbnailDownload_StoresTheThumbnailForItsEvidence()
    {
        await using var host = new MediaTestHost(_root, s => s.AddMediaComponents());
        byte[] jpeg = [0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3, 0xFF, 0xD9];
        host.Gateway.Reply("GET", "/v1/files/ev-7/thumbnail?maxDimension=160", () => new HttpResponseMessage(HttpStatusCode.OK)
        {
            Content = new ByteArrayContent(jpeg)
        });
        await host.SignInAsync();

        var item = host.Get<IEvidenceService>().GetOrCreateItem("att-7", EvidenceType.Photo);
        item.UpdateFromDto(EvidenceKey.FromEvidence("ev-7", "R-1"), contentType: "image/jpeg");
        item.RequestRepresentationIfSupported(EvidenceRepresentation.Thumbnail);
        await MediaTestHost.UntilAsync(() => item.RepresentationAvailable(EvidenceRepresentation.Thumbnail));

        Assert.Equal(EvidenceState.UploadComplete, item.State);
        Assert.Equal(["GET /v1/files/ev-7/thumbnail?maxDimension=160"], host.Gateway.Requests);
        Assert.Equal(jpeg, await host.Get<IEvidenceRepository>().GetAsync(EvidenceRepresentation.Thumbnail, "att-7"));
        Assert.False(item.RepresentationAvailable(EvidenceRepresentation.Full));
    }

    /// <summary>
    /// A form the server no longer has is given up; any other failure is asked for again.
    /// </summary>
    [Theory]
    [InlineData(HttpStatusCode.Gone, false)]
    [InlineData(HttpStatusCode.NotFound, true)]
    public async Task AFailedDownload_IsAskedForAgainUnlessTheServerHasNoSuchForm(HttpStatusCode status, bool askedAgain)
    {
        await using var host = new MediaTestHost(_root, s => s.AddMediaComponents(),
            ("Evidence:DownloadThumbnailRunner:InitialRetryInterval", "PT0.1S"));
        host.Gateway
            .Reply("GET", "/v1/files/ev-7/thumbnail?maxDimension=160", status)
            .Reply("GET", "/v1/files/ev-7/thumbnail?maxDimension=160", status);
        await host.SignInAsync();

        var item = host.Get<IEvidenceService>().GetOrCreateItem("att-7", EvidenceType.Photo);
        item.UpdateFromDto(EvidenceKey.FromEvidence("ev-7", null), contentType: "image/jpeg");
        item.RequestRepresentationIfSupported(EvidenceRepresentation.Thumbnail);
        await MediaTestHost.UntilAsync(() => host.Gateway.Received.Count == 1);
        await (askedAgain ? MediaTestHost.UntilAsync(() => host.Gateway.Received.Count > 1) : Task.Delay(500));

        Assert.Equal(askedAgain, host.Gateway.Received.Count > 1);
        Assert.False(item.RepresentationAvailable(EvidenceRepresentation.Thumbnail));
        // A form asked for again may be on its way at any moment; one given up is not.
        Assert.True(askedAgain || !item.RepresentationsIsDownloadingAny());
    }
}
