/*
 * An incident's edit of its details: type, priority and the other detail fields.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;

public interface IUpdateDetailsTransaction : IIncidentEditTransaction<IncidentTypeUpdate>;
