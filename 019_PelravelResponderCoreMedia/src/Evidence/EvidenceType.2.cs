namespace Pelravel.Responder.Core.Media.Evidence;

public enum EvidenceType
{
    Unknown,
    Photo,
    Audio,
    Video,
    File
}
