/*
 * Holds the field names and data bindings shared by the unit status form's field configs. Each
 * path is "$." plus the field name, and address fields add one segment per address part. This way
 * a field config and its binding are keyed by the same constant.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Restrictions;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

public static class UnitStatusFormBindings
{
    public const string StatusFieldName = "statusKey";
    public const string CommentFieldName = "comment";
    public const string LocationFieldName = "location";
    public const string DestinationFieldName = "destination";
    public const string OdometerFieldName = "odometer";
    public const string DispositionsFieldName = "dispositions";
    public const string DispositionFieldName = "cadDispositionKey";
    /// <summary>
    /// This has the same value as CommentFieldName, so DispositionCommentBinding's path is the same
    /// string, "$.comment", as CommentBinding's. Changing one constant does not change the other.
    /// </summary>
    public const string DispositionCommentFieldName = "comment";

    /// <summary>
    /// Example: AddressBinding("location") sets CityPath to "$.location.city" and LocationNamePath
    /// to "$.location.commonPlace". The location and destination bindings differ only in their
    /// first segment.
    /// </summary>
    private static AddressPrimitiveBinding AddressBinding(string addressFieldName)
    {
        return new AddressPrimitiveBinding
        {
            StreetFullTextPath = ToSubFieldPath(addressFieldName, "fullText"),
            CityPath = ToSubFieldPath(addressFieldName, "city"),
            StatePath = ToSubFieldPath(addressFieldName, "state"),
            ZipPath = ToSubFieldPath(addressFieldName, "zip"),
            LatitudePath = ToSubFieldPath(addressFieldName, "latitude"),
            LongitudePath = ToSubFieldPath(addressFieldName, "longitude"),
            VerifiedPath = ToSubFieldPath(addressFieldName, "isVerified"),
            LocationNamePath = ToSubFieldPath(addressFieldName, "commonPlace")
        };
    }

    private static string ToSubFieldPath(string fieldName, string subFieldName)
    {
        return $"{ToFieldPath(fieldName)}.{subFieldName}";
    }

    private static string ToFieldPath(string fieldName)
    {
        return $"$.{fieldName}";
    }

    public static readonly ChoicePrimitiveBinding StatusBinding = new ChoicePrimitiveBinding
    {
        FieldPath = ToFieldPath(StatusFieldName), CodeBinding = "id"
    };

    public static readonly SimplePrimitiveBinding CommentBinding = new SimplePrimitiveBinding
    {
        FieldPath = ToFieldPath(CommentFieldName)
    };

    public static readonly AddressPrimitiveBinding LocationBinding = AddressBinding(LocationFieldName);

    public static readonly AddressPrimitiveBinding DestinationBinding = AddressBinding(DestinationFieldName);

    public static readonly SimplePrimitiveBinding OdometerBinding = new SimplePrimitiveBinding
    {
        FieldPath = ToFieldPath(OdometerFieldName)
    };

    /// <summary>
    /// Unlike the other bindings, this path is the bare field name "dispositions", without the "$."
    /// prefix that ToFieldPath adds.
    /// </summary>
    public static readonly ListBinding DispositionsBinding = new ListBinding
    {
        ListContentsPath = DispositionsFieldName
    };

    public static readonly ChoicePrimitiveBinding DispositionBinding = new ChoicePrimitiveBinding
    {
        FieldPath = ToFieldPath(DispositionFieldName), CodeBinding = "id"
    };

    public static readonly SimplePrimitiveBinding DispositionCommentBinding = new SimplePrimitiveBinding
    {
        FieldPath = ToFieldPath(DispositionCommentFieldName)
    };
}
