using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Models;

public interface IInternalEvidenceRepresentations : IEvidenceRepresentations
{
    event EventHandler DownloadRequested;

    bool IsDownloadRequired(EvidenceRepresentation representation);

    void SetAvailable(EvidenceRepresentation representation);

    void SetIsDownloading(EvidenceRepresentation representation);

    bool IsPreviewGenerating { set; }

    void NotifyDownloadError(EvidenceRepresentation representation);
}
