/*
 * The pending transaction of the current unit (a status change, an assignment or a self-initiated
 * incident), answered by the server's responses.
 */
using Pelravel.Responder.App.Services.Cad.Models.Transaction;
using Pelravel.Responder.App.Services.Cad.Models.Unit;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;

public interface ICadUnitPendingTransaction : IPendingTransaction<ICadUnitTransactionValue>
{
}
