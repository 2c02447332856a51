/*
 * Download tracking for one item: query whether a form is available, request a form, and hear
 * RepresentationAvailable when one becomes available.
 */
using System;

namespace Pelravel.Responder.Core.Media.Evidence;

public interface IEvidenceRepresentations
{
    event EventHandler? RepresentationAvailable;
    bool IsAvailable(EvidenceRepresentation representation);
    void RequestDownload(EvidenceRepresentation representation, DownloadPriority priority = DownloadPriority.UserRequested);
    bool IsDownloadingAny();
}
