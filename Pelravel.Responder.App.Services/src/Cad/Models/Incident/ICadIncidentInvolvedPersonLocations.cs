/*
 * The locations of one person involved in an incident, keyed by location key.
 */
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public interface ICadIncidentInvolvedPersonLocations : ISubModelCollection<ICadIncidentInvolvedPerson, string, ICadIncidentLocation>;
