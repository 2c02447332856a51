/*
 * Names, paths and bindings shared by the book-on factory and form, so a field's name and its DTO
 * path always come from the same constant.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;

public static class CadBookOnFormBindings
{
    /// <summary>
    /// Builds a root path, so "role" becomes "$.role".
    /// </summary>
    private static string ToFieldPath(string fieldName) => $"$.{fieldName}";

    public const string IncidentFieldName = "assignedIncidentKey";
    public const string CallsignFieldName = "callsign";
    public const string VehicleIdFieldName = "vehicleId";
    public const string RoleFieldName = "role";
    public const string CoverageAreaFieldName = "coverageArea";
    public const string MonitorAreaFieldName = "monitorArea";
    public const string SectorFieldName = "sector";
    public const string BeatFieldName = "beat";
    /// <summary>
    /// Relative path from a sibling field up to coverageArea, passed to MonitorAreaValidator
    /// instead of the root path.
    /// </summary>
    public const string RelativeCoverageAreaFieldPath = $"../{CoverageAreaFieldName}";

    /// <summary>
    /// Static readonly instances, so every form built shares these binding objects.
    /// </summary>
    public static readonly SimplePrimitiveBinding IncidentBinding = new() { FieldPath = ToFieldPath(IncidentFieldName) };
    public static readonly SimplePrimitiveBinding CallsignBinding = new() { FieldPath = ToFieldPath(CallsignFieldName) };
    /// <summary>
    /// Choice bindings also set CodeBinding to "id"; the incident and callsign bindings are plain
    /// values with no code binding.
    /// </summary>
    public static readonly ChoicePrimitiveBinding VehicleIdBinding = new() { CodeBinding = "id", FieldPath = ToFieldPath(VehicleIdFieldName) };
    public static readonly ChoicePrimitiveBinding RoleBinding = new() { CodeBinding = "id", FieldPath = ToFieldPath(RoleFieldName) };
    public static readonly ChoicePrimitiveBinding CoverageAreaBinding = new() { CodeBinding = "id", FieldPath = ToFieldPath(CoverageAreaFieldName) };
    public static readonly ChoicePrimitiveBinding MonitorAreaBinding = new() { CodeBinding = "id", FieldPath = ToFieldPath(MonitorAreaFieldName) };
    public static readonly ChoicePrimitiveBinding SectorBinding = new() { CodeBinding = "id", FieldPath = ToFieldPath(SectorFieldName) };
    public static readonly ChoicePrimitiveBinding BeatBinding = new() { CodeBinding = "id", FieldPath = ToFieldPath(BeatFieldName) };
}
