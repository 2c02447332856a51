/*
 * The units that were once assigned to an incident, keyed by unit key.
 */
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public interface ICadIncidentHistoricUnits : ISubModelCollection<ICadIncident, string, ICadIncidentHistoricUnit>;
