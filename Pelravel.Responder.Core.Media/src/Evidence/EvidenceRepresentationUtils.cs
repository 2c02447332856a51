/*
 * Supplies fixed sets of EvidenceRepresentation values and a preview test. Stream values are Full,
 * Thumbnail and Placeholder, preview values only Thumbnail and Placeholder, and the full set is
 * read from the enum itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.Media.Evidence;

public static class EvidenceRepresentationUtils
{
    private static readonly EvidenceRepresentation[] s_streamValues =
    [
        EvidenceRepresentation.Full,
        EvidenceRepresentation.Thumbnail,
        EvidenceRepresentation.Placeholder,
    ];

    private static readonly EvidenceRepresentation[] s_previewValues =
    [
        EvidenceRepresentation.Thumbnail,
        EvidenceRepresentation.Placeholder,
    ];

    public static IEnumerable<EvidenceRepresentation> GetStreamValues()
    {
        return s_streamValues;
    }

    public static IEnumerable<EvidenceRepresentation> GetAllValues()
    {
        // Enum.GetValues yields every declared member, so a member added to the enum appears here
        // without any change to this class.
        return Enum.GetValues(typeof(EvidenceRepresentation)).OfType<EvidenceRepresentation>();
    }

    public static IEnumerable<EvidenceRepresentation> GetPreviewRepresentations()
    {
        return s_previewValues;
    }

    public static IEnumerable<EvidenceRepresentation> GetAllValuesExcept(EvidenceRepresentation representation)
    {
        // Except also removes duplicates, so enum members that share a value are returned once.
        return GetAllValues().Except(new[] { representation });
    }

    public static bool IsPreviewRepresentation(this EvidenceRepresentation representation)
    {
        // Matches the members of s_previewValues, so the two must be kept in step.
        return representation is EvidenceRepresentation.Thumbnail or EvidenceRepresentation.Placeholder;
    }
}
