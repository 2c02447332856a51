/*
 * Runs the upload of one pending evidence item as a retryable pending task. Initialize binds the
 * item, subscribes to its monitor's stage changes and marks the task pending if the item is
 * already mid-upload. Later stage events mark it pending again on Pending and obsolete on Success.
 * DoExecuteAsync restarts an expired upload, computes the digest once, then initiates, sends
 * chunks and completes through the uploader. Failures are reported back to the item before being
 * rethrown, while a conflict response counts as already uploaded.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Evidence;
using Pelravel.Responder.Core.Media.Internal.Logging;
using Pelravel.Responder.Core.Media.Internal.Upload.Digester;
using Pelravel.Responder.Core.Media.Internal.Upload.Models;
using Pelravel.Responder.Core.Media.Internal.Upload.Uploader;
using Pelravel.Responder.Core.Media.Upload;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Media.Internal.Upload.PendingTasks;

public class SubmitEvidencePendingTask : BasePendingTask, IParameterized<IPendingUpload>
{
    private readonly ILogger<SubmitEvidencePendingTask> _logger;
    private readonly IEvidenceUploader _uploader;
    private readonly IEvidenceDigester _digester;
    private IPendingUpload _pendingUpload;
    public SubmitEvidencePendingTask(ILogger<SubmitEvidencePendingTask> logger, IEvidenceUploader uploader, IEvidenceDigester digester) : base(logger)
    {
        _logger = logger;
        _uploader = uploader;
        _digester = digester;
    }

    /// <summary>
    /// Must run before any execution or stage event, since both read _pendingUpload without a null
    /// check.
    /// </summary>
    public void Initialize(IPendingUpload pendingUpload)
    {
        _pendingUpload = pendingUpload;
        _pendingUpload.UploadMonitor.StageChanged += OnPendingUploadStageChange;

        var state = _pendingUpload.UploadMonitor.Stage;
        // Uses enum order, so any stage from Pending up to but not including Verifying counts as
        // unfinished upload work. Verifying and later stages are left for
        // ValidateUploadEvidencePendingTask, which reacts to Verifying.
        if (state is >= EvidenceUploadStage.Pending and < EvidenceUploadStage.Verifying)
        {
            _logger.LogInformation("Setting evidence upload pending, state: {uploadState}", state);
            SetPending();
        }
    }

    private void OnPendingUploadStageChange(object sender, EventArgs e)
    {
        var stage = _pendingUpload.UploadMonitor.Stage;
        using var _ = _logger.NewScope(s => s.PendingUpload(_pendingUpload).PendingUploadState(stage));
        switch (stage)
        {
        case EvidenceUploadStage.Success:
            // Unsubscribing first stops the obsolete task from reacting to any later stage changes
            // of the same item.
            _pendingUpload.UploadMonitor.StageChanged -= OnPendingUploadStageChange;
            _logger.LogInformation("Setting completed evidence upload obsolete");
            SetObsolete();
            break;
        case EvidenceUploadStage.Pending:
            _logger.LogInformation("Setting new evidence upload pending");
            // Unlike Initialize, this uses the not-executing variant, since a Pending stage can be
            // raised while this task is running.
            SetPendingIfNotExecuting();
            break;
        }
    }

    protected override async Task DoExecuteAsync(CancellationToken cancellationToken)
    {
        using var _ = _logger.NewScope(s => s.PendingUpload(_pendingUpload).Operation(ServiceOperation.EvidenceUpload));
        _logger.LogStartOperation("Starting evidence upload, state={uploadState}", _pendingUpload.UploadMonitor.Stage);
        try
        {
            _pendingUpload.UploadActive();
            await RestartUploadIfExpiredAsync();
            // The ??= keeps an existing digest, so a retried run does not digest the evidence
            // again.
            _pendingUpload.Digest ??= await _digester.DigestAsync(_pendingUpload.Id);
            using var _2 = _logger.NewScope(s => s.EvidenceDigest(_pendingUpload.Digest));
            await UploadAsync(cancellationToken);

            _logger.LogEndOperationSuccess("Evidence upload succeeded");
        }
        catch (ApiException<AttachmentConflictResponse> e)
        {
            // A conflict response is caught without rethrowing, so the run ends normally and the
            // item records the evidence id the server returned.
            _logger.LogEndOperationSuccess("Evidence upload already complete, 409 received from server");
            await _pendingUpload.EvidenceAlreadyUploadedAsync(e.Result.EvidenceId);
        }
        catch (EvidenceUploadException e)
        {
            _logger.LogEndOperationFailure(e, "Evidence upload error, require upload restart={requireUploadRestart}", e.RequireUploadRestart);
            // The exception's flag picks between a full upload restart and a plain error state;
            // either way it is rethrown so the base task sees the failure.
            if (e.RequireUploadRestart)
            {
                await _pendingUpload.ErrorOccurredNewUploadRequiredAsync();
            }
            else
            {
                _pendingUpload.ErrorOccurred();
            }
            throw;
        }
        catch (Exception e)
        {
            _pendingUpload.ErrorOccurred();
            _logger.LogEndOperationFailure(e, "Unexpected evidence upload error");
            throw;
        }
    }
    private async Task RestartUploadIfExpiredAsync()
    {
        // A null expiry time skips the check entirely; only a set time that is already past
        // triggers a restart.
        if (_pendingUpload.UploadExpiryTime is { } expiryTime && expiryTime < DateTimeOffset.Now) 
        {
            _logger.LogWarning("Upload expired at {expiryTime}, restarting", expiryTime);
            await _pendingUpload.RestartingExpiredUploadAsync();
        }
    }

    private async Task UploadAsync(CancellationToken cancellationToken)
    {
        // Initiation happens only at Pending or Active; any other stage goes straight to chunks
        // and completion.
        if (_pendingUpload.UploadMonitor.Stage is EvidenceUploadStage.Pending or EvidenceUploadStage.Active)
        {
            await _uploader.InitiateUploadAsync(_pendingUpload, cancellationToken);
        }
        // Chunks are sent only while links remain, but CompleteUploadAsync is always called, even
        // when no chunk was left to send.
        if (_pendingUpload.HasChunkLinksRemaining)
        {
            await _uploader.UploadChunksAsync(_pendingUpload, cancellationToken);
        }
        await _uploader.CompleteUploadAsync(_pendingUpload, cancellationToken);
    }
}
