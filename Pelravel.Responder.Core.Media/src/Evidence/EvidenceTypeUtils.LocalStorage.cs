/*
 * Tells which evidence types are kept locally: only photos and audio.
 */
namespace Pelravel.Responder.Core.Media.Evidence;

public static partial class EvidenceTypeUtils
{
    public static bool LocallyStored(this EvidenceType type)
    {
        return type is EvidenceType.Photo or EvidenceType.Audio;
    }
}
