using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Models;

public static class IInternalEvidenceItemExtensions
{
    public static void NotifyRepresentationAvailable(this IInternalEvidenceItem item, EvidenceRepresentation representation)
    {
        item.InternalEvidenceRepresentations.SetAvailable(representation);
    }

    public static void NotifyRepresentationDownloading(this IInternalEvidenceItem item, EvidenceRepresentation representation)
    {
        item.InternalEvidenceRepresentations.SetIsDownloading(representation);
    }

    public static void NotifyRepresentationFailedDownload(this IInternalEvidenceItem item, EvidenceRepresentation representation)
    {
        item.InternalEvidenceRepresentations.NotifyDownloadError(representation);
    }

    public static bool IsRepresentationDownloadRequested(this IInternalEvidenceItem item, EvidenceRepresentation representation)
    {
        return item.InternalEvidenceRepresentations.IsDownloadRequired(representation);
    }

    public static void GeneratingPreviews(this IInternalEvidenceItem item)
    {
        item.InternalEvidenceRepresentations.IsPreviewGenerating = true;
    }

    public static void FinishedPreviewGeneration(this IInternalEvidenceItem item)
    {
        item.InternalEvidenceRepresentations.IsPreviewGenerating = false;
    }
}
