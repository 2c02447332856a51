/*
 * True only when the unit and its Unit exist and IsCurrent is true. Otherwise it is false.
 */
namespace Pelravel.Responder.Cad.Services.Models.Incident;


public static class CadIncidentAssignedUnitExtensions
{
  public static bool IsUnitCurrent(this ICadIncidentAssignedUnit unit) => unit?.Unit is { IsCurrent: true };
}
