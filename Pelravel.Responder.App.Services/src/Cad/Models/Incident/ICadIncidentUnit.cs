/*
 * A unit on an incident with its crew, primary flag and assigned or historic status; the last
 * update time may be null.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public interface ICadIncidentUnit
{
    string Key { get; }
    string CallSign { get; }
    bool IsPrimary { get; }
    string AgencyAlias { get; }
    IReadOnlyCollection<ICadPersonnel> AssignedPersonnel { get; }
    CadIncidentUnitStatus Status { get; }
    DateTimeOffset? LastUpdatedTime { get; }
}
