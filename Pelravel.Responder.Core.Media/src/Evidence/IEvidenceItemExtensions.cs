/*
 * Shortcuts that pass representation queries and download requests from an evidence item on to its
 * EvidenceRepresentations, plus the rule for which date to display.
 */
using Pelravel.Responder.Core.Media.Upload;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
namespace Pelravel.Responder.Core.Media.Evidence;

public static class IEvidenceItemExtensions
{
    public static bool RepresentationsIsDownloadingAny(this IEvidenceItem item)
    {
        return item.EvidenceRepresentations.IsDownloadingAny();
    }

    public static bool RepresentationAvailable(this IEvidenceItem item, EvidenceRepresentation representation)
    {
        return item.EvidenceRepresentations.IsAvailable(representation);
    }

    public static void RequestRepresentation(
        this IEvidenceItem item,
        EvidenceRepresentation representation,
        DownloadPriority priority = DownloadPriority.UserRequested)
    {
        item.EvidenceRepresentations.RequestDownload(representation, priority);
    }

    /// <summary>
    /// Imported items show ImportTime and captured items show StartTime, and either one may be
    /// null.
    /// </summary>
    public static System.DateTimeOffset? GetDisplayDate(this IEvidenceItem item)
    {
        return item.IsImported ? item.ImportTime : item.StartTime;
    }

    /// <summary>
    /// Types that don't support the representation are skipped, and the priority defaults to
    /// Background, while RequestRepresentation defaults to UserRequested.
    /// </summary>
    public static void RequestRepresentationIfSupported(
        this IEvidenceItem item,
        EvidenceRepresentation representation,
        DownloadPriority priority = DownloadPriority.Background)
    {
        if (item.EvidenceType.SupportsRepresentation(representation))
        {
            item.RequestRepresentation(representation, priority);
        }
    }
}
