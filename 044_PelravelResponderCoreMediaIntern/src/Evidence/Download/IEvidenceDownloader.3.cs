using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Download;

public interface IEvidenceDownloader
{
    bool IdExists(EvidenceRepresentation representation, string id);

    Task Download(IEvidenceItem evidenceItem, EvidenceRepresentation representation, CancellationToken cancellationToken);

    Task CheckContentLinkAsync(IInternalEvidenceItem evidenceItem, CancellationToken cancellationToken);
}
