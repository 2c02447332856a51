/*
 * Converts an evidence item's attachment source to and from the gateway DTO's import method, using
 * the same two pairs in both directions, so a round trip returns the starting value.
 */
using System;
using Pelravel.Responder.Core.GatewayClients.Generated.Evidence;
using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.Core.Media.Internal.Util;

public static class FileAttachmentSourceExtensions
{
    /// <summary>
    /// A null input gives null, and any value other than the two mapped ones throws
    /// ArgumentOutOfRangeException, so a new source needs a case here and in
    /// ConvertFromEvidenceDto.
    /// </summary>
    public static ImportMetadataDtoMethod? ConvertToEvidenceDto(this FileAttachmentSource? evidenceItemSource)
    {
        if (evidenceItemSource == null)
        {
            return null;
        }

        return evidenceItemSource switch
        {
            FileAttachmentSource.FILE_IMPORT => ImportMetadataDtoMethod.InterceptPass,
            FileAttachmentSource.GALLERY_IMPORT => ImportMetadataDtoMethod.Search,
            _ => throw new ArgumentOutOfRangeException(nameof(evidenceItemSource), evidenceItemSource, null)
        };
    }

    public static FileAttachmentSource? ConvertFromEvidenceDto(this ImportMetadataDtoMethod? evidenceItemSource)
    {
        if (evidenceItemSource == null)
        {
            return null;
        }

        return evidenceItemSource switch
        {
            ImportMetadataDtoMethod.InterceptPass => FileAttachmentSource.FILE_IMPORT,
            ImportMetadataDtoMethod.Search => FileAttachmentSource.GALLERY_IMPORT,
            _ => throw new ArgumentOutOfRangeException(nameof(evidenceItemSource), evidenceItemSource, null)
        };
    }
}
