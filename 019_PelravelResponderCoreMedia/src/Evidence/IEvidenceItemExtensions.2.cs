namespace Pelravel.Responder.Core.Media.Evidence;

public static class IEvidenceItemExtensions
{
    public static bool RepresentationAvailable(this IEvidenceItem item, EvidenceRepresentation representation)
    {
        return item.EvidenceRepresentations.IsAvailable(representation);
    }

    public static void RequestRepresentation(this IEvidenceItem item, EvidenceRepresentation representation)
    {
        item.EvidenceRepresentations.RequestDownload(representation);
    }
}
