/*
 * Holds the field names and data paths that bind the create-incident form to a
 * CreateIncidentRequest. Every path points into the first dispatch, so only dispatches[0] and its
 * first comment are ever bound. The private helpers nest prefixes: jurisdiction inside address,
 * address inside the summary section.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

public static class CreateIncidentFormBindings
{
    public const string SummarySectionName = "summary";
    /// <summary>
    /// Same section that ToSummarySectionPath uses as its "$.dispatches[0]" prefix, here written
    /// without the root marker.
    /// </summary>
    public const string SummarySectionPath = "dispatches[0]";
    public const string IncidentTypeFieldName = "incidentType";
    public const string ModifyingCircumstancesFieldName = "modifyingCircumstances";
    public const string AddressObjectName = "address";
    public const string PriorityFieldName = "priority";
    public const string CommentsFieldName = "comments";
    /// <summary>
    /// An alias: both names resolve to "comments".
    /// </summary>
    public const string CommentFieldName = CommentsFieldName;
    public const string IsPriorityFieldName = "isPriority";
    public const string WhenEnteredFieldName = "whenEntered";
    public const string JurisdictionObjectName = "jurisdiction";

    private static string ToJurisdictionPath(string subPath)
    {
        // Example: "areaKey" becomes "$.dispatches[0].address.jurisdiction.areaKey".
        return ToAddressPath($"jurisdiction.{subPath}");
    }
    private static string ToAddressPath(string subPath)
    {
        return ToSummarySectionPath($"address.{subPath}");
    }

    private static string ToSummarySectionPath(string location)
    {
        return $"$.dispatches[0].{location}";
    }

    private static string ToCommentSectionPath(string location)
    {
        // Example: "isPriority" becomes "$.dispatches[0].comments[0].isPriority", while the
        // comment text itself lands at "comments[0].comments".
        return ToSummarySectionPath($"comments[0].{location}");
    }

    /// <summary>
    /// These initializers call static helper methods, not other fields, so the order in which the
    /// fields are declared does not matter.
    /// </summary>
    public static readonly IAddressPrimitiveBinding AddressBinding = new AddressPrimitiveBinding
    {
        StreetFullTextPath = ToAddressPath("fullText"),
        CityPath = ToAddressPath("city"),
        StatePath = ToAddressPath("state"),
        ZipPath = ToAddressPath("zip"),
        LatitudePath = ToAddressPath("latitude"),
        LongitudePath = ToAddressPath("longitude"),
        VerifiedPath = ToAddressPath("isVerified"),
        LocationNamePath = ToAddressPath("commonPlace"),
        CadAreaKeyPath = ToJurisdictionPath("areaKey"),
        CadSectorKeyPath = ToJurisdictionPath("sectorKey"),
        CadBeatKeyPath = ToJurisdictionPath("beatKey"),
    };

    /// <summary>
    /// Choice fields store the chosen option's "id" at the given path, here
    /// "$.dispatches[0].priority".
    /// </summary>
    public static readonly ChoicePrimitiveBinding PriorityFieldBinding = new ChoicePrimitiveBinding
    {
        CodeBinding = "id",
        FieldPath = ToSummarySectionPath("priority")
    };

    /// <summary>
    /// Nature key and modifying circumstance key sit side by side under the same incidentType
    /// object.
    /// </summary>
    public static readonly ChoicePrimitiveBinding IncidentTypeFieldBinding = new ChoicePrimitiveBinding
    {
        CodeBinding = "id",
        FieldPath = ToSummarySectionPath("incidentType.natureKey")
    };

    public static readonly ChoicePrimitiveBinding ModifyingCircumstancesFieldBinding = new ChoicePrimitiveBinding
    {
        CodeBinding = "id",
        FieldPath = ToSummarySectionPath("incidentType.modifyingCircumstanceKey")
    };

    public static readonly CommentPrimitiveBinding CommentBinding = new CommentPrimitiveBinding
    {
        FieldPath = ToCommentSectionPath("comments"),
        IsPriorityPath = ToCommentSectionPath("isPriority"),
        WhenEnteredPath = ToCommentSectionPath("whenEntered")
    };
}
