/*
 * Fetches each evidence representation from the gateway clients and writes it into the evidence
 * repository under the item's Id, or, for links and descriptions, sets the result on the item
 * itself. Download dispatches on the representation: full files go through a fetched content link
 * and the stream client, while thumbnails and previews share one thumbnail call that differs only
 * in size. The content link is only resolved, never stored. Clients come from the factories on
 * each property access.
 */
using Pelravel.Responder.Core.GatewayClients.EvidenceStream;
using Pelravel.Responder.Core.GatewayClients.Generated.Evidence;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models.Base;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Repositories;
using System;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Download;

public class EvidenceDownloader(
    IFactory<IEvidenceClient> evidenceClientFactory, 
    IFactory<IEvidenceStreamClient> evidenceStreamClientFactory, 
    IEvidenceRepository evidenceRepository
    ) : IEvidenceDownloader
{
    private readonly IFactory<IEvidenceClient> _evidenceClientFactory = evidenceClientFactory;
    private readonly IFactory<IEvidenceStreamClient> _evidenceStreamClientFactory = evidenceStreamClientFactory;
    private readonly IEvidenceRepository _evidenceRepository = evidenceRepository;

    /// <summary>
    /// Each access calls Create, so every call below uses whatever client the factory returns at
    /// that moment.
    /// </summary>
    protected IEvidenceClient EvidenceClient => _evidenceClientFactory.Create();
    
    private IEvidenceStreamClient StreamClient => _evidenceStreamClientFactory.Create();
    
    public bool IdExists(EvidenceRepresentation representation, string id)
    {
        return _evidenceRepository.IdExists(representation, id);
    }

    public Task Download(IEvidenceItem evidenceItem, EvidenceRepresentation representation, CancellationToken cancellationToken)
    {
        // Description has no case here and throws ArgumentOutOfRangeException like any other
        // unlisted value; descriptions go through DownloadDescriptionAsync instead.
        return representation switch
        {
            EvidenceRepresentation.Full => DownloadFull(evidenceItem, cancellationToken),
            EvidenceRepresentation.Thumbnail => DownloadPreview(evidenceItem, cancellationToken),
            EvidenceRepresentation.Placeholder => DownloadPreview(evidenceItem, cancellationToken, false),
            EvidenceRepresentation.ContentLink => DownloadContentLink(evidenceItem, cancellationToken),
            _ => throw new ArgumentOutOfRangeException(nameof(representation), representation, null)
        };
    }
    
    private async Task DownloadFull(IEvidenceItem evidenceItem, CancellationToken cancellationToken)
    {
        ContentLinkDto fileContentLink = await EvidenceClient.FetchFileContentLinkAsync(evidenceItem.EvidenceId, cancellationToken);
        // The Uri constructor throws on a malformed link, and the download task then reports it as
        // a temporary failure.
        var contentUri = new Uri(fileContentLink.ContentLink);
        
        await StoreAsync( resultStream => StreamClient.DownloadAsync(resultStream, contentUri, cancellationToken), EvidenceRepresentation.Full, evidenceItem);
    }

    private async Task DownloadPreview(IEvidenceItem evidenceItem, CancellationToken cancellationToken, bool isThumbnail = true)
    {
        // The size argument is 160 for thumbnails and 400 for previews, and the stored
        // representation follows the same flag.
        var fileSize = isThumbnail ? Representations.MaxThumbnailDimension : Representations.MaxPlaceholderDimension;
        var representation = isThumbnail ? EvidenceRepresentation.Thumbnail : EvidenceRepresentation.Placeholder;
        
        using FileResponse response = await EvidenceClient.FetchFileThumbnailAsync(evidenceItem.EvidenceId, fileSize, cancellationToken);
        
        // The response is disposed only after StoreAsync completes, so its stream stays open while
        // the repository writer copies it.
        await StoreAsync( resultStream => response.Stream.CopyToAsync(resultStream, cancellationToken), representation, evidenceItem);
    }
    
    
    
    private async Task DownloadContentLink(IEvidenceItem evidenceItem, CancellationToken cancellationToken)
    {
        var fileContentLink = await EvidenceClient.FetchFileMetadataAsync(evidenceItem.EvidenceId, cancellationToken);
        var contentUri = new Uri(fileContentLink.ContentLink);
        
        // Nothing is written to the repository; the link is kept only on the item.
        evidenceItem.ContentLink = contentUri;
    }

    private Task StoreAsync(Func<System.IO.Stream, Task> writer, EvidenceRepresentation representation, IEvidenceItem evidenceItem)
    {
        return _evidenceRepository.PutAsync(representation, evidenceItem.Id, writer);
    }

    public async Task CheckContentLinkAsync(IInternalEvidenceItem evidenceItem, CancellationToken cancellationToken)
    {
        // A valid link only clears the check flag; an invalid one is passed to the item's
        // InvalidateContentLink.
        if (await StreamClient.IsUriValid(evidenceItem.ContentLink, cancellationToken))
        {
            evidenceItem.ContentLinkCheckRequired = false;
        }
        else
        {
            evidenceItem.InvalidateContentLink();
        }
    }

    public async Task DownloadDescriptionAsync(IInternalEvidenceItem evidenceItem, CancellationToken cancellationToken)
    {
        DescriptionDto descriptionDto = await EvidenceClient.GetEvidenceFileDescriptionAsync(evidenceItem.EvidenceId, cancellationToken);
        evidenceItem.SetDescriptionFromDownload(descriptionDto.Description);
    }
}
