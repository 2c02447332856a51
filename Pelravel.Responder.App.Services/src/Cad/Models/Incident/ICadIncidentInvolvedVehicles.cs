/*
 * The vehicles involved in an incident, keyed by their dispatch key.
 */
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public interface ICadIncidentInvolvedVehicles : ISubModelCollection<ICadIncident, string, ICadIncidentInvolvedVehicle>;
