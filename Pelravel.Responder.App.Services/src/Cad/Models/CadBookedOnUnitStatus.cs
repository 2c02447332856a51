/*
 * Sign-on parameters and monitor areas for a unit, plus the unit's key and assigned incident key,
 * serialized by Newtonsoft.Json as "key" and "assignedIncidentKey".
 */
using Pelravel.Responder.Core.Preferences.Models;
using Newtonsoft.Json;

namespace Pelravel.Responder.App.Services.Cad.Models;

public class CadBookedOnUnitStatus : CadBookedOnWithMonitorAreas
{
	/// <summary>
	/// Gets the unique ID for the unit.
	/// </summary>
	[JsonProperty("key")]
	public string? Key { get; init; }

	/// <summary>
	/// Gets the ID of the incident the unit is assigned to.
	/// </summary>
	[JsonProperty("assignedIncidentKey")]
	public string? AssignedIncidentKey { get; init; }
}
