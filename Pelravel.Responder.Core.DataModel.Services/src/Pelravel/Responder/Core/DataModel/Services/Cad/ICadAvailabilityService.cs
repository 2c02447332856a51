/*
 * Reports which dispatch incident is current, whether it has details and its first case number,
 * and raises an event when the current incident's availability changes.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Cad;

public interface ICadAvailabilityService
{
    /// <summary>
    /// Notifies that the availability of the current incident changed.
    /// </summary>
    event EventHandler CurrentIncidentAvailabilityChanged;
    
    /// <summary>
    /// The current incident being worked on.
    /// </summary>
    ICadIncidentKey CurrentIncidentKey { get; }

    /// <summary>
    /// Whether there is a current cad incident with details.
    /// </summary>
    bool HasCurrentIncidentWithDetails { get; }

    /// <summary>
    /// The first case number will be used to fetch the comprehensive incident record.
    /// </summary>
    string FirstCaseNumber { get; }
}
