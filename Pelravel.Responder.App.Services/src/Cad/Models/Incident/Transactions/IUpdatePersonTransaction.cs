/*
 * An edit of one person involved in an incident; one stands for each involved person.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;

public interface IUpdatePersonTransaction : IIncidentEditTransaction<Subject>;
