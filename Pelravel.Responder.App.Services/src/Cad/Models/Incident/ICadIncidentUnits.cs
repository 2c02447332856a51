/*
 * Splits an incident's units into assigned and historic lists plus an all-units list, with an
 * optional primary unit and CollectionChanged.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public interface ICadIncidentUnits
{
    event EventHandler? CollectionChanged;

    IReadOnlyCollection<ICadIncidentUnit> AssignedUnits { get; }
    IReadOnlyCollection<ICadIncidentUnit> HistoricUnits { get; }
    IReadOnlyCollection<ICadIncidentUnit> AllUnits { get; }
    ICadIncidentUnit? PrimaryUnit { get; }
}
