/*
 * Forms of an evidence item that can each be requested for download separately.
 */
namespace Pelravel.Responder.Core.Media.Evidence;

public enum EvidenceRepresentation
{
    Full,
    Thumbnail,
    Placeholder,
    ContentLink,
    Description,
}
