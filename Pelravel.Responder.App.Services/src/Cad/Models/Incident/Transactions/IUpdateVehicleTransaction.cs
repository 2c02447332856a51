/*
 * An edit of one vehicle involved in an incident; one stands for each involved vehicle.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;

public interface IUpdateVehicleTransaction : IIncidentEditTransaction<InvolvedVehicle>;
