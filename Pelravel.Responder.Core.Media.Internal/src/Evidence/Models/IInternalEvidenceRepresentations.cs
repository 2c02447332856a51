/*
 * Internal, writable side of an item's representations: tracks whether each one must be
 * downloaded, is downloading, is available or has failed, raises DownloadRequested, and flags
 * preview generation.
 */
using Pelravel.Responder.Core.Media.Internal.Upload;
using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Models;

public interface IInternalEvidenceRepresentations : IEvidenceRepresentations
{
    event EventHandler? DownloadRequested;
    
    bool IsPreviewGenerating { set; }
    
    bool IsDownloadRequired(EvidenceRepresentation representation);

    void SetAvailable(EvidenceRepresentation representation);
    void SetIsDownloading(EvidenceRepresentation representation);
    void NotifyDownloadError(EvidenceRepresentation representation);
}
