/*
 * Checks that content types map to evidence types regardless of letter case, with unrecognised
 * types as File and null as Unknown. It also checks which representations each type supports.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Xunit;

namespace Pelravel.Responder.Tests.Media;

public class EvidenceTypeTests
{
    [Fact]
    public void ContentType_PicksTheEvidenceType_AndOnlyPhotosAndVideosHaveThumbnails()
    {
        Assert.Equal(
            [EvidenceType.Photo, EvidenceType.Video, EvidenceType.Audio, EvidenceType.Pdf, EvidenceType.File, EvidenceType.Unknown],
            new[] { "IMAGE/PNG", "video/mp4", "audio/wav", "application/PDF", "text/csv", null }
                .Select(EvidenceTypeUtils.GetEvidenceTypeForContentType));

        Assert.True(EvidenceType.Video.SupportsRepresentation(EvidenceRepresentation.Thumbnail));
        Assert.False(EvidenceType.Audio.SupportsRepresentation(EvidenceRepresentation.Thumbnail));
        Assert.True(EvidenceType.Audio.SupportsRepresentation(EvidenceRepresentation.Full));
        // Unknown supports not even the full form, while Audio has the full form but no thumbnail.
        Assert.False(EvidenceType.Unknown.SupportsRepresentation(EvidenceRepresentation.Full));
    }
}
