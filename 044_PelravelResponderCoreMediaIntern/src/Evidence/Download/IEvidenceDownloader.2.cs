/*
 * Contract for fetching evidence media: checking whether a representation is already held under an
 * id, downloading a representation, checking an item's content link and downloading its
 * description, with the async calls cancellable.
 */
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Download
{
    public interface IEvidenceDownloader
    {
        bool IdExists(EvidenceRepresentation representation, string id);
        Task Download(IEvidenceItem evidenceItem, EvidenceRepresentation representation, CancellationToken cancellationToken);
        Task CheckContentLinkAsync(IInternalEvidenceItem evidenceItem, CancellationToken cancellationToken);
        Task DownloadDescriptionAsync(IInternalEvidenceItem evidenceItem, CancellationToken cancellationToken);
    }
}
