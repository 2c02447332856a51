/*
 * Adds a comment to an incident.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions.Values;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;

public interface IAddCommentTransaction : IIncidentEditTransaction<CommentTransactionValue>;
