namespace Pelravel.Responder.Core.Media.Evidence;

public static class EvidenceTypeUtils
{
    public static EvidenceType GetEvidenceTypeForContentType(string contentType)
    {
        if(contentType == null)
        {
            return EvidenceType.Unknown;
        }

        if(contentType.StartsWith("image/"))
        {
            return EvidenceType.Photo;
        }

        if(contentType.StartsWith("video/"))
        {
            return EvidenceType.Video;
        }

        if (contentType.StartsWith("audio/"))
        {
            return EvidenceType.Audio;
        }

        return EvidenceType.File;
    }

    public static bool LocallyStored(this EvidenceType type)
    {
        return type is EvidenceType.Photo or EvidenceType.Audio;
    }
}
