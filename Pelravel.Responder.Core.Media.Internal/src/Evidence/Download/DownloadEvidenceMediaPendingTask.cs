/*
 * Runs the download of one evidence representation as a pending task. Events on the item decide
 * when the task becomes pending, and TryExecuteAsync fetches through IEvidenceDownloader while
 * reporting downloading, available or failed back on the item. Initialize must run first, because
 * both the handlers and the execution read the item it stores.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Core.Media.Internal.Logging;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using System;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Download;

public class DownloadEvidenceMediaPendingTask(ILogger logger, IEvidenceDownloader evidenceDownloader, EvidenceRepresentation representation = EvidenceRepresentation.Full) : BasePendingTask(logger), IParameterized<IInternalEvidenceItem>
{
    private readonly EvidenceRepresentation _representation = representation;
    
    protected readonly IEvidenceDownloader _evidenceDownloader = evidenceDownloader;

    /// <summary>
    /// Null-forgiven until Initialize assigns it; OnStatusChanged, TryExecuteAsync and CanDownload
    /// all dereference it.
    /// </summary>
    protected IInternalEvidenceItem _evidenceItem = null!;

    public virtual void Initialize(IInternalEvidenceItem evidenceItem)
    {
        _evidenceItem = evidenceItem;
        // Both the item's state change and a download request on its representations go to one
        // handler, so either event can make the task pending.
        _evidenceItem.StateChanged += OnStatusChanged;
        _evidenceItem.InternalEvidenceRepresentations.DownloadRequested += OnStatusChanged;
    }

    protected virtual void OnStatusChanged(object sender, EventArgs e)
    {
        // Obsolete is checked first and returns early, so an obsolete item is never made pending,
        // even when a download is also requested.
        if (_evidenceItem.ObsoleteRequested)
        {
            CancelExecutingAndSetObsolete();
            
            return;
        }

        // Needs the item in the UploadComplete state and this task's own representation requested; a
        // request for a different representation leaves this task alone.
        if (CanDownload() && IsDownloadRequested(_evidenceItem))
        {
            OnDownloadRequested();
        }
    }

    protected virtual void OnDownloadRequested()
    {
        SetPendingIfNotExecuting();
    }

    protected void NotifyFileDownloading(IInternalEvidenceItem evidenceItem)
    {
        evidenceItem.NotifyRepresentationDownloading(_representation);
    }

    protected void NotifyFileAvailable(IInternalEvidenceItem evidenceItem)
    {
        evidenceItem.NotifyRepresentationAvailable(_representation);
    }

    protected void NotifyFailedDownload(IInternalEvidenceItem evidenceItem)
    {
        evidenceItem.NotifyRepresentationFailedDownload(_representation);
    }


    protected override async Task<ExecutionResult> TryExecuteAsync(CancellationToken cancellationToken)
    {
        using var _ = Logger.NewScope(s => s.DownloadEvidence(_evidenceItem));
        
        try
        {
            NotifyFileDownloading(_evidenceItem);

            await DownloadAsync(cancellationToken);
            
            NotifyFileAvailable(_evidenceItem);
            
            return ExecutionResult.Success;
        }
        catch (ApiException e) when (e.StatusCode.IsPersistentFailure())
        {
            // Only an ApiException whose status code IsPersistentFailure accepts ends here; the
            // item is marked failed and PermanentFailure is returned.
            Logger.LogError(e, "Received non-retryable error code downloading evidence item");
            NotifyFailedDownload(_evidenceItem);
            return ExecutionResult.PermanentFailure;
        }
        catch (Exception e)
        {
            // Everything else lands here, including other ApiException codes and an
            // OperationCanceledException from the token, and is returned as Failure after
            // the item is marked failed.
            Logger.LogWarning(e, "Retryable failure downloading evidence item");
            NotifyFailedDownload(_evidenceItem);
            
            return ExecutionResult.Failure;
        }
    }
    
    protected virtual async Task DownloadAsync(CancellationToken cancellationToken)
    {
        await _evidenceDownloader.Download(_evidenceItem, _representation,  cancellationToken);
    }

    protected bool IsDownloadRequested(IInternalEvidenceItem evidenceItem) =>
        evidenceItem.IsRepresentationDownloadRequested(_representation);
    
    protected bool CanDownload() => _evidenceItem.State == EvidenceState.UploadComplete;
}
