/*
 * Evidence kinds; in EvidenceTypeUtils, Unknown comes only from a null content type.
 */
namespace Pelravel.Responder.Core.Media.Evidence;

public enum EvidenceType
{
    Unknown,
    Photo,
    Audio,
    Video,
    File,
    Pdf
}
