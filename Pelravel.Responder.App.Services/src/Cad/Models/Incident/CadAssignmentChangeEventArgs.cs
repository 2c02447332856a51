/*
 * Describes one change to an incident's assigned units as three read-only collections of removed,
 * added and changed units, each entry a string key paired with the assigned unit. The constructor
 * stores the collections exactly as given, and UnitsAdded builds the add-only case from a single
 * list. An instance from UnitsAdded always has non-null removed and changed collections, so
 * consumers can walk all three without null checks.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

/// <summary>
/// Provides data about assignment changes to an incident.
/// </summary>
public class CadAssignmentChangeEventArgs
{
	/// <summary>
	/// Initializes a new instance of the <see cref="CadAssignmentChangeEventArgs" /> class.
	/// </summary>
	/// <param name="removedUnits">Collection of assigned units removed from the incident.</param>
	/// <param name="addedUnits">Collection of added assigned units.</param>
	/// <param name="changedUnits">Collection of the changed assigned units.</param>
	public CadAssignmentChangeEventArgs(IReadOnlyCollection<KeyValuePair<string, ICadIncidentAssignedUnit>> removedUnits,
		IReadOnlyCollection<KeyValuePair<string, ICadIncidentAssignedUnit>> addedUnits,
		IReadOnlyCollection<KeyValuePair<string, ICadIncidentAssignedUnit>> changedUnits)
	{
		// No null checks are made, so a null passed here reaches consumers as a null collection.
		RemovedUnits = removedUnits;
		AddedUnits = addedUnits;
		ChangedUnits = changedUnits;
	}

	/// <summary>
	/// Gets a list of units that have been removed from the incident.
	/// </summary>
	public IReadOnlyCollection<KeyValuePair<string, ICadIncidentAssignedUnit>> RemovedUnits { get; }

	/// <summary>
	/// Gets a list of units that have been added to the incident.
	/// </summary>
	public IReadOnlyCollection<KeyValuePair<string, ICadIncidentAssignedUnit>> AddedUnits { get; }

	/// <summary>
	/// Gets a list of units that have a changed attribute on the incident.
	/// </summary>
	public IReadOnlyCollection<KeyValuePair<string, ICadIncidentAssignedUnit>> ChangedUnits { get; }

	/// <summary>
	/// Creates an event args instance that indicates a list of units have been added to the incident.
	/// </summary>
	/// <param name="addedUnits">List of units that have been added to the incident.</param>
	/// <returns>An instance of <see cref="CadAssignmentChangeEventArgs" />.</returns>
	public static CadAssignmentChangeEventArgs UnitsAdded(IReadOnlyCollection<KeyValuePair<string, ICadIncidentAssignedUnit>> addedUnits)
	{
		// One empty list instance serves as both RemovedUnits and ChangedUnits, so an add-only
		// event carries two empty collections rather than nulls.
		var emptyUnits = new List<KeyValuePair<string, ICadIncidentAssignedUnit>>();

		return new CadAssignmentChangeEventArgs(emptyUnits, addedUnits, emptyUnits);
	}
}
