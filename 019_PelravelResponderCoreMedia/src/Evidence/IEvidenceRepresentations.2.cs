using System;

namespace Pelravel.Responder.Core.Media.Evidence;

public interface IEvidenceRepresentations
{
    event EventHandler RepresentationAvailable;
    bool IsAvailable(EvidenceRepresentation representation);
    void RequestDownload(EvidenceRepresentation representation);
    bool IsDownloadingAny();
}
