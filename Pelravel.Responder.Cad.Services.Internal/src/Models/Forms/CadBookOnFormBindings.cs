/*
 * Field names and JSON bindings shared by the book-on form factory and the book-on form, so field
 * lookups and value paths use the same strings. Each binding's path is the root member named after
 * its field, and choice bindings take their code from "id".
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

public static class CadBookOnFormBindings
{
    private static string ToFieldPath(string fieldName)
    {
        // For example, "callsign" becomes "$.callsign", a member directly under the JSON root.
        return "$." + fieldName;
    }



    public const string IncidentFieldName = "assignedIncidentKey";
    public static readonly SimplePrimitiveBinding IncidentBinding = new()
    {
        FieldPath = ToFieldPath(IncidentFieldName)
    };

    public const string CallsignFieldName = "callsign";
    public static readonly SimplePrimitiveBinding CallsignBinding = new()
    {
        FieldPath = ToFieldPath(CallsignFieldName)
    };
    public const string VehicleIdFieldName = "vehicleId";
    /// <summary>
    /// The choice value is bound to the item's "id", and its path is built from the same field name
    /// as the binding.
    /// </summary>
    public static readonly ChoicePrimitiveBinding VehicleIdBinding = new()
    {
        CodeBinding = "id",
        FieldPath = ToFieldPath(VehicleIdFieldName)
    };
    public const string RoleFieldName = "role";
    public static readonly ChoicePrimitiveBinding RoleBinding = new()
    {
        CodeBinding = "id",
        FieldPath = ToFieldPath(RoleFieldName)
    };
    public const string CoverageAreaFieldName = "coverageArea";
    public static readonly ChoicePrimitiveBinding CoverageAreaBinding = new()
    {
        CodeBinding = "id",
        FieldPath = ToFieldPath(CoverageAreaFieldName)
    };
    public const string SectorFieldName = "sector";
    public static readonly ChoicePrimitiveBinding SectorBinding = new()
    {
        CodeBinding = "id",
        FieldPath = ToFieldPath(SectorFieldName)
    };
    public const string BeatFieldName = "beat";
    public static readonly ChoicePrimitiveBinding BeatBinding = new()
    {
        CodeBinding = "id",
        FieldPath = ToFieldPath(BeatFieldName)
    };

}
