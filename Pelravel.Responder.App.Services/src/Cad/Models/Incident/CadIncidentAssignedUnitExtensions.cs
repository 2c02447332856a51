/*
 * Adds a null-tolerant current-unit check to assigned units.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public static class CadIncidentAssignedUnitExtensions
{
	/// <summary>
	/// Indicates if the underlying unit in the assigned unit is current.
	/// </summary>
	/// <param name="unit">Instance of the assigned unit.</param>
	/// <returns><c>True</c> if the underlying unit is current, otherwise <c>false</c>.</returns>
	public static bool IsUnitCurrent(this ICadIncidentAssignedUnit unit)
	{
		// A null assigned unit, null Unit or null IsCurrent all give false, because only a value
		// that is exactly true equals true.
		return unit?.Unit?.IsCurrent == true;
	}
}
