/*
 * Declares binding shapes that tie a field to string paths: simple, choice, range, comment, list,
 * location and record bindings all extend IBinding, directly or through ISimplePrimitiveBinding,
 * and WorkflowBindingItem names the workflow values a binding can target. The interfaces only
 * expose paths; resolving them is left to implementers.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency;
using Pelravel.Responder.Core.Configuration.Models.Shared.BoundItems;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Binding
{
    /// <summary>
    /// No EnumMember attributes here, unlike the other enums, so any string form comes from the
    /// member names Data and Entity.
    /// </summary>
    public enum BindingType
    {
        Data,
        Entity,
    }

    public interface ISimplePrimitiveBinding : IBinding
    {
        string FieldPath { get; }
    }

    /// <summary>
    /// Adds an optional code binding path next to the inherited FieldPath.
    /// </summary>
    public interface IChoicePrimitiveBinding : ISimplePrimitiveBinding
    {
        string? CodeBinding { get; }
    }

    /// <summary>
    /// ExactOrMinPath is non-nullable and MaxPath nullable; HasMaxPath is declared beside them for
    /// callers to test for that optional path.
    /// </summary>
    public interface IRangePrimitiveBinding : IBinding
    {
        string ExactOrMinPath { get; }

        string? MaxPath { get; }

        bool HasMaxPath();
    }

    public interface ICommentPrimitiveBinding : ISimplePrimitiveBinding
    {
        string IsPriorityPath { get; }

        string WhenEnteredPath { get; }
    }

    public interface IListBinding : IBinding
    {
        string ListContentsPath { get; }
    }

    public interface ILocationPrimitiveBinding : IBinding
    {
        string LatitudePath { get; }

        string LongitudePath { get; }
    }

    /// <summary>
    /// Constants give the member names and their dot-prefixed paths, e.g. IdPath is "." + "id",
    /// giving ".id"; MasterIndexIdPath is ".masterIndexId" and IsSealedPath ".isSealed".
    /// </summary>
    public interface IRecordBinding : IBinding
    {
        public const string IdName = "id";
        public const string MasterIndexIdName = "masterIndexId";
        public const string IsSealedName = "isSealed";

        public const string IdPath = "." + IdName;
        public const string MasterIndexIdPath = "." + MasterIndexIdName;
        public const string IsSealedPath = "." + IsSealedName;

        /// <summary>
        /// Nullable, so a record binding may leave this path unset.
        /// </summary>
        string? RecordMetaPath { get; }
    }

    /// <summary>
    /// Values a workflow binding can target, serialized in camelCase, e.g. CourtDate as
    /// "courtDate".
    /// </summary>
    public enum WorkflowBindingItem
    {
        [EnumMember(Value = "officerSignature")]
        OfficerSignature,
        [EnumMember(Value = "recipientSignature")]
        RecipientSignature,
        [EnumMember(Value = "ticketNumber")]
        TicketNumber,
        [EnumMember(Value = "caseNumber")]
        CaseNumber,
        [EnumMember(Value = "isReceiptRequired")]
        IsReceiptRequired,
        [EnumMember(Value = "hasIssuedReceipt")]
        HasIssuedReceipt,
        [EnumMember(Value = "victimEmail")]
        VictimEmail,
        [EnumMember(Value = "victimTelephone")]
        VictimTelephone,
        [EnumMember(Value = "receiptVictimData")]
        ReceiptVictimData,
        [EnumMember(Value = "receiptFormData")]
        ReceiptFormData,
        [EnumMember(Value = "isWebPortalReceiptAllowed")]
        IsWebPortalReceiptAllowed,
        [EnumMember(Value = "incidentNumber")]
        IncidentNumber,
        [EnumMember(Value = "court")]
        Court,
        [EnumMember(Value = "courtDate")]
        CourtDate,
        [EnumMember(Value = "responseDate")]
        ResponseDate,
    }
}
