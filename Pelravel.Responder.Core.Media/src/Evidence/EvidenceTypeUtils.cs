/*
 * Maps a content type string to the app's evidence kinds, ignoring case throughout.
 * GetEvidenceTypeForContentType sorts by the image, video and audio prefixes first, and only then
 * calls GetEvidenceFileTypeForContentType to pick out PDFs, so both methods share one rule for
 * what counts as a PDF. SupportsRepresentation tells which forms a kind has.
 */
using Pelravel.Responder.Infrastructure.Util.File;

namespace Pelravel.Responder.Core.Media.Evidence;

public static partial class EvidenceTypeUtils
{
    /// <summary>
    /// Null gives Unknown, and any other unmatched string gives File. For example "IMAGE/PNG" gives
    /// Photo, "application/pdf" gives Pdf, and "text/csv" gives File, because Word and CSV have no
    /// evidence type of their own.
    /// </summary>
    public static EvidenceType GetEvidenceTypeForContentType(string? contentType)
    {
        if (contentType == null)
        {
            return EvidenceType.Unknown;
        }
        if (contentType.StartsWith("image/", System.StringComparison.OrdinalIgnoreCase))
        {
            return EvidenceType.Photo;
        }
        else if (contentType.StartsWith("video/", System.StringComparison.OrdinalIgnoreCase))
        {
            return EvidenceType.Video;
        }
        else if (contentType.StartsWith("audio/", System.StringComparison.OrdinalIgnoreCase))
        {
            return EvidenceType.Audio;
        }
        else if (EvidenceTypeUtils.GetEvidenceFileTypeForContentType(contentType) == EvidenceFileType.Pdf)
        {
            return EvidenceType.Pdf;
        }
        else
        {
            return EvidenceType.File;
        }
    }

    /// <summary>
    /// Null gives File here rather than Unknown. Matches compare whole strings, not prefixes, so
    /// "text/csv; charset=utf-8" falls through to File.
    /// </summary>
    public static EvidenceFileType GetEvidenceFileTypeForContentType(string? contentType)
    {
        if (contentType == null)
        {
            return EvidenceFileType.File;
        }
        if (contentType.Equals("application/pdf", System.StringComparison.OrdinalIgnoreCase))
        {
            return EvidenceFileType.Pdf;
        }
        else if (contentType.Equals("application/msword", System.StringComparison.OrdinalIgnoreCase)
            || contentType.Equals("application/vnd.openxmlformats-officedocument.wordprocessingml.document", System.StringComparison.OrdinalIgnoreCase))
        {
            return EvidenceFileType.Word;
        }
        else if (contentType.Equals("text/csv", System.StringComparison.OrdinalIgnoreCase))
        {
            return EvidenceFileType.Csv;
        }
        else
        {
            return EvidenceFileType.File;
        }
    }

    /// <summary>
    /// Thumbnails and placeholders exist only for photos and videos; every other representation
    /// exists for any known type.
    /// </summary>
    public static bool SupportsRepresentation(this EvidenceType type, EvidenceRepresentation representation)
    {
        if (representation.IsPreviewRepresentation())
        {
            return type is EvidenceType.Photo or EvidenceType.Video;
        }

        return type != EvidenceType.Unknown;
    }
}
