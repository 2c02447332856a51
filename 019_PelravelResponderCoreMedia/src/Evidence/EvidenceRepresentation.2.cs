namespace Pelravel.Responder.Core.Media.Evidence;

public enum EvidenceRepresentation
{
    Full,
    ThumbnailImage,
    PlaceholderImage,
    ContentLink
}
