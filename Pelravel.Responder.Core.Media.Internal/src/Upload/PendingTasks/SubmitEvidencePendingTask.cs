/*
 * Runs the chunked upload of one pending evidence item as a pending task and keeps the task's
 * pending or obsolete state in step with the upload's stage. Initialize must be called before
 * anything else, because every other member reads the upload it binds. Each run restarts an
 * expired upload, computes the digest once, then initiates, sends remaining chunks and completes.
 * Server errors are turned into stage changes on the upload before they are rethrown.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Internal.Logging;
using Pelravel.Responder.Core.Media.Internal.Upload.Digester;
using Pelravel.Responder.Core.Media.Internal.Upload.Models;
using Pelravel.Responder.Core.Media.Internal.Upload.Uploader;
using Pelravel.Responder.Core.Media.Upload;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Media.Internal.Upload.PendingTasks;

public class SubmitEvidencePendingTask : BasePendingTask, IParameterized<IPendingUpload>
{
    private readonly IEvidenceUploader _uploader;
    private readonly IEvidenceDigester _digester;

    private IPendingUpload _pendingUpload;

    public SubmitEvidencePendingTask(ILogger<SubmitEvidencePendingTask> logger, IEvidenceUploader uploader, IEvidenceDigester digester) :
        base(logger)
    {
        _uploader = uploader;
        _digester = digester;
    }

    public void Initialize(IPendingUpload pendingUpload)
    {
        _pendingUpload = pendingUpload;

        _pendingUpload.UploadMonitor.StageChanged += OnPendingUploadStageChange;

        var stage = _pendingUpload.UploadMonitor.Stage;

        // Only unfinished uploads are queued here. A record loaded at a later stage leaves the
        // task idle until a stage change sets it pending.
        if (stage is EvidenceUploadStage.New or EvidenceUploadStage.Uploading)
        {
            Logger.LogInformation("Setting evidence upload pending, state: {uploadState}", stage);

            SetPending();
        }
    }

    private void OnPendingUploadStageChange(object sender, EventArgs e)
    {
        var stage = _pendingUpload.UploadMonitor.Stage;
            
        using (Logger.NewScope(s => s.PendingUpload(_pendingUpload).PendingUploadState(stage)))
        {
            switch (stage)
            {
                case EvidenceUploadStage.Complete:

                    // Unsubscribing first means no later stage change can reschedule a task that
                    // is being set obsolete.
                    _pendingUpload.UploadMonitor.StageChanged -= OnPendingUploadStageChange;

                    Logger.LogInformation("Setting completed evidence upload obsolete");

                    CancelExecutingAndSetObsolete();

                    break;

                case EvidenceUploadStage.New:

                    Logger.LogInformation("Setting new evidence upload pending");

                    // A return to New queues the task again, but it does not interrupt a run
                    // that is already executing.
                    SetPendingIfNotExecuting();

                    break;
            }
        }
    }

    protected override async Task DoExecuteAsync(CancellationToken cancellationToken)
    {
        using (Logger.NewScope(s => s.PendingUpload(_pendingUpload).Operation(ServiceOperation.EvidenceUpload)))
        {
            Logger.LogStartOperation("Starting evidence upload, state={uploadState}", _pendingUpload.UploadMonitor.Stage);

            try
            {
                _pendingUpload.UploadActive();

                // This check runs before UploadAsync reads the stage, so the restart's effect on
                // the upload is in place before initiating.
                await RestartUploadIfExpiredAsync();

                // The digest is computed once and kept on the upload, so a retried run reuses it.
                _pendingUpload.Digest ??= await _digester.DigestAsync(_pendingUpload.Id);

                using (Logger.NewScope(s => s.EvidenceDigest(_pendingUpload.Digest)))
                {
                    await UploadAsync(cancellationToken);

                    Logger.LogEndOperationSuccess("Evidence upload succeeded");
                }
            }
           catch (ApiException<Core.GatewayClients.Generated.Evidence.AttachmentConflictResponse> e)
            {
                Logger.LogEndOperationSuccess("Evidence upload already complete, 409 received from server");
                    
                await _pendingUpload.EvidenceAlreadyUploadedAsync(e.Result.EvidenceId);
            }
            catch (EvidenceUploadException uploadException)
            {
                Logger.LogEndOperationFailure(uploadException, "Evidence upload error, require upload restart={requireUploadRestart}", uploadException.RequireUploadRestart);

                // RequireUploadRestart chooses between two outcomes. One resets the upload so it
                // must begin again. The other only records the error and leaves its progress for
                // the next run.
                if (uploadException.RequireUploadRestart)
                {
                    await _pendingUpload.ErrorOccurredNewUploadRequiredAsync();
                }
                else
                {
                    _pendingUpload.ErrorOccurred();
                }
                    
                // The exception is rethrown after the upload is updated, so the pending task base
                // still sees the run as failed.
                throw;
            }
            catch (Exception e)
            {
                _pendingUpload.ErrorOccurred();

                Logger.LogEndOperationFailure(e, "Unexpected evidence upload error");

                throw;
            }
        }
    }

    private async Task RestartUploadIfExpiredAsync()
    {
        // Only an expiry time that is set and already in the past triggers a restart. Null means
        // no expiry is known, and the upload carries on.
        if (_pendingUpload.UploadExpiryTime is { } expiryTime && expiryTime < DateTimeOffset.Now)
        {
            Logger.LogWarning("Upload expired at {expiryTime}, restarting", expiryTime);

            await _pendingUpload.RestartingExpiredUploadAsync();
        }
    }

    private async Task UploadAsync(CancellationToken cancellationToken)
    {
        // Initiating covers both new and in-progress uploads; UploadActive has already moved a new
        // upload on to Preparing. Chunks are sent only while links remain, and completion is always
        // requested, so a run resuming after all chunks were sent goes straight to completion.
        if (_pendingUpload.UploadMonitor.Stage is EvidenceUploadStage.Preparing or EvidenceUploadStage.Uploading)
        {
            await _uploader.InitiateUploadAsync(_pendingUpload, cancellationToken);
        }
            
        if (_pendingUpload.HasChunkLinksRemaining)
        {
            await _uploader.UploadChunksAsync(_pendingUpload, cancellationToken);
        }

        await _uploader.CompleteUploadAsync(_pendingUpload, cancellationToken);
    }
}
