/*
 * Adds an involved vehicle to an incident.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;

public interface IAddVehicleTransaction : IIncidentEditTransaction<InvolvedVehicle>;
