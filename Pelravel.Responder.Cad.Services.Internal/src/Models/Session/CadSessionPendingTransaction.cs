/*
 * Pending transaction on the current CAD session that also exposes its outcome through a
 * TaskCompletionSource. Each start cancels the previous source and creates a new one. Completion
 * sets a successful CadResult and an error sets a failure CadResult, so awaiters receive a result
 * rather than an exception, except when the source is cancelled.
 */
using Pelravel.Responder.Cad.Services.Cad;
using Pelravel.Responder.Cad.Services.Internal.Models.Extensions;
using Pelravel.Responder.Cad.Services.Internal.Models.Transactions;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Services;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Session;

public partial class CadSessionPendingTransaction<T>
    : BasePendingResponseTransaction<ICadCurrentSessionInternal, T>
{
    public CadSessionPendingTransaction(ICadResponsesService responsesService, ICadCurrentSessionInternal cadCurrentSession)
        : base(responsesService, cadCurrentSession)
    {
    }

    /// <summary>
    /// May return null if no STARTING transaction has been initialized
    /// </summary>
    public TaskCompletionSource<CadResult> Result => _taskCompletionSource;

    protected override void ResetUnsafe()
    {
        base.ResetUnsafe();
        // Cancels awaiters of the run being reset. The base start path calls this override, so a
        // restart cancels the old source before a new one replaces it.
        _taskCompletionSource?.TrySetCanceled();
    }

    protected override void SetTransactionStartingUnsafe(T value, ICadUpdateContext updateContext)
    {
        base.SetTransactionStartingUnsafe(value, updateContext);
        _taskCompletionSource?.TrySetCanceled();
        // A fresh source for this run, which Result returns until the next start.
        _taskCompletionSource = new TaskCompletionSource<CadResult>();
    }

    protected override void SetTransactionUpdateCompleteUnsafe(ICadUpdateContext updateContext)
    {

        if (CanCompleteTransactionUnsafe)
        {
            base.SetTransactionUpdateCompleteUnsafe(updateContext);
            // Set only after the base has run, and only while completion is allowed; otherwise
            // awaiters keep waiting.
            _taskCompletionSource?.TrySetResult(CadResult.Successful());
        }
    }

    protected override void SetEndTransactionErrorUnsafe(string error, ICadUpdateContext updateContext)
    {
        base.SetEndTransactionErrorUnsafe(error, updateContext);
        _taskCompletionSource?.TrySetResult(CadResult.Failure(error));
    }
    public void NotifyEndTransactionError(Exception ex)
    {
        // Overload for exceptions, so the awaited result is built from the exception itself rather
        // than from a plain message string.
        UpdateAndFireStatusChanged(context => SetEndTransactionErrorUnsafe(ex, context));
    }

    private void SetEndTransactionErrorUnsafe(Exception ex, ICadUpdateContext updateContext)
    {
        // Get a clear message only without showing any stack trace
        CadResult result = ex.ToCadFailureResult(clearMessage: true);
        // Calls the base directly instead of the string override above, so the source receives the
        // result built from the exception rather than a new Failure(message).
        base.SetEndTransactionErrorUnsafe(result.Message, updateContext);
        _taskCompletionSource?.TrySetResult(result);
    }
}
