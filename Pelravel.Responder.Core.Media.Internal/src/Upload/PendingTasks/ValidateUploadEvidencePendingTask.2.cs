/*
 * Checks server-side validation of an uploaded evidence item as a pending task. Initialize
 * subscribes to the item's stage changes and calls the handler once straight away, so an item
 * already at Verifying or Success is handled at once. TryExecuteAsync marks verification starting,
 * asks the uploader for the validation status and maps it to an execution result. Any exception is
 * recorded as an item error and returns Pending rather than propagating, so verification is tried
 * again.
 */
using Pelravel.Responder.Core.Media.Internal.Logging;
using Pelravel.Responder.Core.Media.Internal.Upload.Models;
using Pelravel.Responder.Core.Media.Internal.Upload.Uploader;
using Pelravel.Responder.Core.Media.Upload;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Media.Internal.Upload.PendingTasks;
public class ValidateUploadEvidencePendingTask : BasePendingTask, IParameterized<IPendingUpload>
{
    private readonly ILogger<ValidateUploadEvidencePendingTask> _logger;
    private readonly IEvidenceUploader _uploader;
    private IPendingUpload _pendingUpload;
    public ValidateUploadEvidencePendingTask(ILogger<ValidateUploadEvidencePendingTask> logger, IEvidenceUploader uploader) : base(logger)
    {
        _logger = logger;
        _uploader = uploader;
    }

    public void Initialize(IPendingUpload pendingUpload)
    {
        _pendingUpload = pendingUpload;
        _pendingUpload.UploadMonitor.StageChanged += OnPendingUploadStageChange;
        // The direct call passes a null sender; the handler reads only the monitor's current
        // stage, so the sender is never used.
        OnPendingUploadStageChange(null, EventArgs.Empty);
    }

    private void OnPendingUploadStageChange(object sender, EventArgs e)
    {
        var stage = _pendingUpload.UploadMonitor.Stage;
        using var _ = _logger.NewScope(s => s.PendingUpload(_pendingUpload).PendingUploadState(stage));
        switch (stage)
        {
        case EvidenceUploadStage.Success:
            _pendingUpload.UploadMonitor.StageChanged -= OnPendingUploadStageChange;
            _logger.LogInformation("Setting completed evidence verify obsolete");
            SetObsolete();
            break;
        case EvidenceUploadStage.Verifying:
            _logger.LogInformation("Setting evidence verify pending");
            // Here plain SetPending is used, not the not-executing variant used by the upload
            // task.
            SetPending();
            break;
        }
    }

    protected override async Task<ExecutionResult> TryExecuteAsync(CancellationToken cancellationToken)
    {
        using var _ = _logger.NewScope(s => s.PendingUpload(_pendingUpload).Operation(ServiceOperation.EvidenceUploadVerify));
        _logger.LogStartOperation("Starting evidence verify, state={uploadState}", _pendingUpload.UploadMonitor.Stage);
        try
        {
            _pendingUpload.VerificationStarting();
            var validationStatus = await _uploader.GetValidationStatusAsync(_pendingUpload, cancellationToken);
            // Awaited inside the try, so an unexpected status thrown below also ends in the catch
            // as an error with a Pending result.
            return await ProcessValidationStatusAsync(validationStatus);
        }
        catch (Exception e)
        {
            _pendingUpload.ErrorOccurred();
            _logger.LogEndOperationFailure(e, "Evidence upload verification error");
            // Returning Pending instead of rethrowing keeps the task scheduled for another
            // verification attempt.
            return ExecutionResult.Pending;
        }
    }

    private async Task<ExecutionResult> ProcessValidationStatusAsync(EvidenceValidationStatus validationStatus)
    {
        using var _ = _logger.NewScope(s => s.ValidationStatus(validationStatus));
        switch (validationStatus)
        {
        case EvidenceValidationStatus.Pending:
            _logger.LogEndOperationWarning("Evidence upload verification incomplete");
            _pendingUpload.VerificationPending();
            // The server has not finished validating, so the item is marked pending and Pending
            // asks for another check.
            return ExecutionResult.Pending;
        case EvidenceValidationStatus.Success:
            await _pendingUpload.VerificationCompletedAsync();
            _logger.LogEndOperationSuccess("Evidence upload verification success");
            return ExecutionResult.Success;
        case EvidenceValidationStatus.Failure:
            await _pendingUpload.ErrorOccurredNewUploadRequiredAsync();
            _logger.LogEndOperationFailure("Evidence upload verification failed");
            // Failure still returns Success so this task stops retrying verification; recovery
            // instead goes through ErrorOccurredNewUploadRequiredAsync on the item.
            return ExecutionResult.Success;
        default:
            throw new ArgumentException($"Unexpected validation status {validationStatus}", nameof(validationStatus));
        }
    }
}
