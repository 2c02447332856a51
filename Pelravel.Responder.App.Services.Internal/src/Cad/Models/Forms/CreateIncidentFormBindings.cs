/*
 * Holds the field names and the JSON paths that tie create-incident form fields to places in a
 * CreateIncidentRequest. Every path is built by nesting helpers that each add one segment, and all
 * of them start at the first dispatch. For example, ToJurisdictionPath("areaKey") adds
 * "jurisdiction.", then "address.", then "$.dispatches[0].", which gives
 * "$.dispatches[0].address.jurisdiction.areaKey".
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;

public static class CreateIncidentFormBindings
{
    #region Sections

    public const string SummarySectionName = "summary";
    /// <summary>
    /// Only the first dispatch is addressed, so forms using these bindings read and write a single
    /// dispatch.
    /// </summary>
    public const string SummarySectionPath = "dispatches[0]";

    private static string ToSummarySectionPath(string location)
    {
        // Adds the root "$." and the dispatch prefix, so "priority" becomes
        // "$.dispatches[0].priority".
        return $"$.{SummarySectionPath}.{location}";
    }

    #endregion

    #region Fields

    public const string IncidentTypeFieldName = "incidentType";
    public const string ModifyingCircumstancesFieldName = "modifyingCircumstances";

    #endregion

    #region Objects

    public const string AddressObjectName = "address";

    #endregion

    #region SingleFields

    public const string PriorityFieldName = "priority";
    public const string CommentsFieldName = "comments";
    /// <summary>
    /// This has the same value as CommentsFieldName, so the list and the text field inside each
    /// entry share the name "comments".
    /// </summary>
    public const string CommentFieldName = "comments";
    public const string IsPriorityFieldName = "isPriority";
    public const string WhenEnteredFieldName = "whenEntered";

    #endregion

    #region Jurisdiction

    public const string JurisdictionObjectName = "jurisdiction";

    private static string ToJurisdictionPath(string subPath)
    {
        return ToAddressPath($"{JurisdictionObjectName}.{subPath}");
    }

    #endregion

    #region Address

    private static string ToAddressPath(string subPath)
    {
        return ToSummarySectionPath($"{AddressObjectName}.{subPath}");
    }
    
    /// <summary>
    /// Every address part, including the jurisdiction keys, sits under the first dispatch's address
    /// object.
    /// </summary>
    public static readonly IAddressPrimitiveBinding AddressBinding = new AddressPrimitiveBinding()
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
        CadBeatKeyPath = ToJurisdictionPath("beatKey")
    };

    #endregion

    #region Priority

    public static readonly ChoicePrimitiveBinding PriorityFieldBinding =
        new ChoicePrimitiveBinding()
        {
            CodeBinding = "id",
            FieldPath = ToSummarySectionPath(PriorityFieldName)
        };

    #endregion

    #region IncidentType

    public static readonly ChoicePrimitiveBinding IncidentTypeFieldBinding = new ChoicePrimitiveBinding()
    {
        CodeBinding = "id",
        FieldPath = ToSummarySectionPath($"{IncidentTypeFieldName}.natureKey")
    };

    #endregion

    #region ModifyingCircumstances

    public static readonly ChoicePrimitiveBinding ModifyingCircumstancesFieldBinding =
        new ChoicePrimitiveBinding()
        {
            CodeBinding = "id",
            FieldPath = ToSummarySectionPath($"{IncidentTypeFieldName}.modifyingCircumstanceKey")
        };

    #endregion

    #region Comment

    private static string ToCommentSectionPath(string location)
    {
        // Only the first comment entry is bound. The text ends up at
        // "$.dispatches[0].comments[0].comments".
        return ToSummarySectionPath($"{CommentsFieldName}[0].{location}");
    }

    /// <summary>
    /// The comment text, its priority flag and its entry time are all written into that same first
    /// comment entry.
    /// </summary>
    public static readonly CommentPrimitiveBinding CommentBinding = new CommentPrimitiveBinding()
    {
        FieldPath = ToCommentSectionPath(CommentFieldName),
        IsPriorityPath = ToCommentSectionPath(IsPriorityFieldName),
        WhenEnteredPath = ToCommentSectionPath(WhenEnteredFieldName)
    };

    #endregion
}
