/*
 * Carries the units removed from, added to and changed on an incident's assignments, each paired
 * with a string key. The collections are stored as given and exposed read-only, with no setters.
 */
using System.Collections.Generic;


namespace Pelravel.Responder.Cad.Services.Models.Incident;


public class CadAssignmentChangeEventArgs
{
  public CadAssignmentChangeEventArgs(IReadOnlyCollection<KeyValuePair<string, ICadIncidentAssignedUnit>> removedUnits,
                                      IReadOnlyCollection<KeyValuePair<string, ICadIncidentAssignedUnit>> addedUnits,
                                      IReadOnlyCollection<KeyValuePair<string, ICadIncidentAssignedUnit>> changedUnits)
  {
    RemovedUnits = removedUnits;
    AddedUnits   = addedUnits;
    ChangedUnits = changedUnits;
  }

  public IReadOnlyCollection<KeyValuePair<string, ICadIncidentAssignedUnit>> RemovedUnits { get; }
  public IReadOnlyCollection<KeyValuePair<string, ICadIncidentAssignedUnit>> AddedUnits   { get; }
  public IReadOnlyCollection<KeyValuePair<string, ICadIncidentAssignedUnit>> ChangedUnits { get; }


  /// <summary>
  /// Removed and changed share one new empty list, so both always report zero items, and only
  /// AddedUnits carries data.
  /// </summary>
  public static CadAssignmentChangeEventArgs UnitsAdded(IReadOnlyCollection<KeyValuePair<string, ICadIncidentAssignedUnit>> addedUnits)
  {
    var unitsAdded = new List<KeyValuePair<string, ICadIncidentAssignedUnit>>();
    return new(unitsAdded, addedUnits, unitsAdded);
  }
}
