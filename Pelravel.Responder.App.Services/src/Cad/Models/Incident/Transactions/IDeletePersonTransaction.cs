/*
 * Removes an involved person from an incident.
 */

namespace Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;

public interface IDeletePersonTransaction : IIncidentEditTransaction<ICadIncidentInvolvedPerson>;
