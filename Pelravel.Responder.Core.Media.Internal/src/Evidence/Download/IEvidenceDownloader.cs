/*
 * Contract for fetching evidence representations, checking content links and downloading
 * descriptions, implemented by EvidenceDownloader and used by the pending tasks.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Download;

public interface IEvidenceDownloader
{
    /// <summary>
    /// Returns what the repository reports for the id under the given representation.
    /// </summary>
    bool IdExists(EvidenceRepresentation representation, string id);
    
    Task Download(IEvidenceItem evidenceItem, EvidenceRepresentation representation, CancellationToken cancellationToken);

    Task CheckContentLinkAsync(IInternalEvidenceItem evidenceItem, CancellationToken cancellationToken);
    
    Task DownloadDescriptionAsync(IInternalEvidenceItem evidenceItem, CancellationToken cancellationToken);
}
