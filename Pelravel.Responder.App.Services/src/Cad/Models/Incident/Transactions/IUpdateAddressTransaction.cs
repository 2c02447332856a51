/*
 * An incident's edit of its location address.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;

public interface IUpdateAddressTransaction : IIncidentEditTransaction<Address>;
