/*
 * Removes an involved vehicle from an incident.
 */

namespace Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;

public interface IDeleteVehicleTransaction : IIncidentEditTransaction<ICadIncidentInvolvedVehicle>;
