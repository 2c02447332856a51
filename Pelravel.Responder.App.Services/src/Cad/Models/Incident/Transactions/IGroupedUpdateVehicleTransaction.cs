/*
 * The vehicle edits of an incident, one for each involved vehicle, found by the vehicle's key.
 */

namespace Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;

public interface IGroupedUpdateVehicleTransaction : IGroupedTransaction<IUpdateVehicleTransaction>;
