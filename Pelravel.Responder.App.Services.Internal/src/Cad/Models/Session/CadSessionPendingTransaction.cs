/*
 * Tracks a session transaction and gives callers a TaskCompletionSource they can await for its
 * outcome. Each new start replaces the source. Success, a failure string, an exception or a server
 * failure completes it, and a reset cancels it. All completions use the Try methods, so only the
 * first outcome for a given source counts and later ones are ignored.
 */
using Pelravel.Responder.App.Services.Cad.Cad;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Extensions;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Transactions;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Session;

public partial class CadSessionPendingTransaction<T> : BasePendingResponseTransaction<ICadCurrentSessionInternal, T>
{
    private TaskCompletionSource<CadResult> _taskCompletionSource = new();
    public CadSessionPendingTransaction(ICadResponsesService responsesService, ICadCurrentSessionInternal cadCurrentSession) 
        : base(responsesService, cadCurrentSession)
    {
    }
    
    /// <summary>
    /// Callers await Result.Task. Hold the source returned at the time of the call, because the
    /// next start swaps in a new one.
    /// </summary>
    public TaskCompletionSource<CadResult> Result => _taskCompletionSource;

    protected override void ResetUnsafe(ICadUpdateContext updateContext)
    {
        base.ResetUnsafe(updateContext);
        
        // The base SetTransactionStartingUnsafe calls this virtual reset, so starting a new
        // transaction also cancels any awaiter of the previous one.
        _taskCompletionSource?.TrySetCanceled();
    }
    
    protected override void SetTransactionStartingUnsafe(T value, ICadUpdateContext updateContext)
    {
        base.SetTransactionStartingUnsafe(value, updateContext);
        
        _taskCompletionSource?.TrySetCanceled();

        // The new source is created after the base call on purpose. The base start runs
        // ResetUnsafe, which would cancel a source created before it.
        _taskCompletionSource = new TaskCompletionSource<CadResult>();
    }

    protected override void SetTransactionUpdateCompleteUnsafe(ICadUpdateContext updateContext)
    {
        if (CanCompleteTransactionUnsafe)
        {
            base.SetTransactionUpdateCompleteUnsafe(updateContext);
            // Success is reported only when CanCompleteTransactionUnsafe holds. If it is false,
            // the awaiter keeps waiting.
            _taskCompletionSource?.TrySetResult(CadResult.Successful());
        }
    }
    
    protected override void SetEndTransactionErrorUnsafe(string error, ICadUpdateContext updateContext)
    {
        base.SetEndTransactionErrorUnsafe(error, updateContext);
        // A plain string error has no error code, so it is reported as Unknown with no extra data.
        _taskCompletionSource?.TrySetResult(CadResult.Failure(error, Core.GatewayClients.Generated.Cad.ApiErrorErrorCode.UnknownError, null));
    }
    
    public void NotifyEndTransactionError(Exception ex)
    {
        UpdateAndFireStatusChanged(context => SetEndTransactionErrorUnsafe(ex, context));
    }
    
    private void SetEndTransactionErrorUnsafe(Exception ex, ICadUpdateContext updateContext)
    {
        var result = ex.ToCadFailureResult(true);
        
        // Calling base skips this class's string override, so the Unknown failure is not set here.
        // The richer result converted from the exception is delivered on the next line instead.
        base.SetEndTransactionErrorUnsafe(result.Message, updateContext);

        _taskCompletionSource?.TrySetResult(result);
    }

    public override void HandleCadFailure(CadResult result, CancellationToken token)
    {
        // The server's own result, with its error code, is set first. The failure that base later
        // records for the same message then finds the source already completed, and its
        // TrySetResult has no effect.
        _taskCompletionSource?.TrySetResult(result);
        
        base.HandleCadFailure(result, token);
    }
}
