/*
 * Tracks a pending unit transaction against the current session, taking registration and
 * completion by correlation id from the response-transaction base. It adds a way to end the
 * transaction from an exception instead of from a message string.
 */
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.Models.CadPreferences;
using Pelravel.Responder.App.Services.Cad.Models.DispositionMenu;
using Pelravel.Responder.App.Services.Cad.Models.SubModelCollection;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Extensions;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Transactions;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Unit
{
    public class CadUnitPendingTransaction : 
        BasePendingResponseTransaction<ICadCurrentSessionInternal, ICadUnitTransactionValue>, 
        ICadUnitPendingTransaction
    {
        public CadUnitPendingTransaction(ICadResponsesService responsesService, ICadCurrentSessionInternal currentSession) : 
            base(responsesService, currentSession)
        {

        }
        
        public void NotifyEndTransactionError(Exception ex)
        {
            // Running inside UpdateAndFireStatusChanged applies the error state and raises the
            // status change as one step.
            UpdateAndFireStatusChanged(context => SetEndTransactionErrorUnsafe(ex, context));
        }
        
        private  void SetEndTransactionErrorUnsafe(Exception ex, ICadUpdateContext context)
        {
            // The exception is turned into a CAD failure result, and only its Message is kept for
            // the transaction's error state.
            var result = ex.ToCadFailureResult(false);
            
            // This calls the string overload, whose base form also unregisters the response
            // handler.
            SetEndTransactionErrorUnsafe(result.Message, context);
        }
    }
}
