/*
 * Holds the field names and path bindings that map create-incident form fields onto the request.
 * All paths are rooted at the first dispatch. Small helpers nest a sub-path under address,
 * jurisdiction or the first comment before adding the "$.dispatches[0]." prefix.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;
public static class CreateIncidentFormBindings
{
    public const string SummarySectionName = "summary";
    /// <summary>
    /// Every binding built below targets only the first dispatch, so values never reach any later
    /// dispatch.
    /// </summary>
    public const string SummarySectionPath = "dispatches[0]";

    public const string IncidentTypeFieldName = "incidentType";
    public const string ModifyingCircumstancesFieldName = "modifyingCircumstances";

    public const string AddressObjectName = "address";

    public const string PriorityFieldName = "priority";

    public const string CommentsFieldName = "comments";
    public const string CommentFieldName = "comments";
    public const string IsPriorityFieldName = "isPriority";
    public const string WhenEnteredFieldName = "whenEntered";

    public const string JurisdictionObjectName = "jurisdiction";

    /// <summary>
    /// For example, "areaKey" becomes "jurisdiction.areaKey", then "address.jurisdiction.areaKey",
    /// then "$.dispatches[0].address.jurisdiction.areaKey".
    /// </summary>
    private static string ToJurisdictionPath(
        string subPath
    )
    {
        return ToAddressPath($"{JurisdictionObjectName}.{subPath}");
    }

    private static string ToAddressPath(
        string subPath
    )
        => ToSummarySectionPath($"{AddressObjectName}.{subPath}");

    private static string ToSummarySectionPath(
        string location
    )
        => $"$.{SummarySectionPath}.{location}";

    /// <summary>
    /// Only the first comment entry is bound, so "comments" becomes
    /// "$.dispatches[0].comments[0].comments".
    /// </summary>
    private static string ToCommentSectionPath(
        string location
    )
        => ToSummarySectionPath($"comments[0].{location}");

    /// <summary>
    /// Street, city and coordinate paths sit directly under address, while area, sector and beat
    /// keys go one level deeper under address.jurisdiction.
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

    public static readonly ChoicePrimitiveBinding PriorityFieldBinding = new()
    {
        CodeBinding = "id",
        FieldPath = ToSummarySectionPath(PriorityFieldName),
    };

    /// <summary>
    /// Nature and modifying circumstance are separate choices that write sibling keys inside the
    /// same incidentType object.
    /// </summary>
    public static readonly ChoicePrimitiveBinding IncidentTypeFieldBinding = new()
    {
        CodeBinding = "id",
        FieldPath = ToSummarySectionPath($"{IncidentTypeFieldName}.natureKey")
    };

    public static readonly ChoicePrimitiveBinding ModifyingCircumstancesFieldBinding = new()
    {
        CodeBinding = "id",
        FieldPath = ToSummarySectionPath($"{IncidentTypeFieldName}.modifyingCircumstanceKey")
    };

    public static readonly CommentPrimitiveBinding CommentBinding = new()
    {
        FieldPath = ToCommentSectionPath(CommentFieldName),
        IsPriorityPath = ToCommentSectionPath(IsPriorityFieldName),
        WhenEnteredPath = ToCommentSectionPath(WhenEnteredFieldName),
    };
}
