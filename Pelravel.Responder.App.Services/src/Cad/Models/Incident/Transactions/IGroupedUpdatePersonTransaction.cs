/*
 * The person edits of an incident, one for each involved person, found by the person's key.
 */

namespace Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;

public interface IGroupedUpdatePersonTransaction : IGroupedTransaction<IUpdatePersonTransaction>;
