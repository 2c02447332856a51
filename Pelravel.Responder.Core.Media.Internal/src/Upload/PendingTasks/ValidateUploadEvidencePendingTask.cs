/*
 * Checks with the server that an uploaded evidence item was accepted, as a pending task that is
 * queued once the upload reaches AwaitingValidation. Initialize binds the upload,
 * subscribes to its stage changes and applies the current stage at once. Each run asks the
 * uploader for the validation status and maps it to a stage change on the upload and an
 * ExecutionResult. A pending status retries later, success finishes, and failure requires a new
 * upload.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Internal.Logging;
using Pelravel.Responder.Core.Media.Internal.Upload.Models;
using Pelravel.Responder.Core.Media.Internal.Upload.Uploader;
using Pelravel.Responder.Core.Media.Upload;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Media.Internal.Upload.PendingTasks;

public class ValidateUploadEvidencePendingTask : BasePendingTask, IParameterized<IPendingUpload>
{
    private readonly IEvidenceUploader _uploader;

    private IPendingUpload _pendingUpload;

    public ValidateUploadEvidencePendingTask(ILogger<ValidateUploadEvidencePendingTask> logger, IEvidenceUploader uploader) :
        base(logger)
    {
        _uploader = uploader;
    }

    public void Initialize(IPendingUpload pendingUpload)
    {
        _pendingUpload = pendingUpload;

        _pendingUpload.UploadMonitor.StageChanged += OnPendingUploadStageChange;

        // Calling the handler directly applies the stage the upload already has. An upload loaded
        // while awaiting verification is therefore queued without waiting for a change.
        OnPendingUploadStageChange(null, EventArgs.Empty);
    }

    private void OnPendingUploadStageChange(object sender, EventArgs e)
    {
        var stage = _pendingUpload.UploadMonitor.Stage;

        using (Logger.NewScope(s => s.PendingUpload(_pendingUpload).PendingUploadState(stage)))
        {
            switch (stage)
            {
                case EvidenceUploadStage.Complete:

                    // After completion no stage matters to this task, so it stops listening.
                    _pendingUpload.UploadMonitor.StageChanged -= OnPendingUploadStageChange;

                    Logger.LogInformation("Completed evidence verify");

                    break;

                case EvidenceUploadStage.AwaitingValidation:

                    Logger.LogInformation("Setting evidence verify pending");

                    SetPending();

                    break;
            }
        }
    }

    /// <summary>
    /// Unlike the submit task, this method never rethrows. Any exception is recorded on the upload
    /// and the run ends as Success, so it is not retried.
    /// </summary>
    protected override async Task<ExecutionResult> TryExecuteAsync(CancellationToken cancellationToken)
    {
        using (Logger.NewScope(s => s.PendingUpload(_pendingUpload).Operation(ServiceOperation.EvidenceUploadVerify)))
        {
            Logger.LogStartOperation("Starting evidence verify, state={uploadState}", _pendingUpload.UploadMonitor.Stage);

            try
            {
                _pendingUpload.VerificationStarting();

                var validationStatus = await _uploader.GetValidationStatusAsync(_pendingUpload, cancellationToken);

                return await ProcessValidationStatusAsync(validationStatus);    
            }
            catch (Exception e)
            {
                _pendingUpload.ErrorOccurred();

                Logger.LogEndOperationFailure(e, "Evidence upload verification error");

                return ExecutionResult.Success;
            }
        }
    }

    private async Task<ExecutionResult> ProcessValidationStatusAsync(EvidenceValidationStatus validationStatus)
    {
        using (Logger.NewScope(s => s.ValidationStatus(validationStatus)))
        {
            switch (validationStatus)
            {
                case EvidenceValidationStatus.Pending:

                    Logger.LogEndOperationWarning("Evidence upload verification incomplete");

                    // The stage is updated and a delayed retry is requested, so the same task asks
                    // the server again later.
                    _pendingUpload.VerificationPending();

                    return ExecutionResult.Failure;

                case EvidenceValidationStatus.Success:

                    await _pendingUpload.VerificationCompletedAsync();

                    Logger.LogEndOperationSuccess("Evidence upload verification success");

                    return ExecutionResult.Success;

                case EvidenceValidationStatus.Failure:

                    // A failed validation is not retried here. The upload is reset to require a
                    // new upload instead.
                    await _pendingUpload.ErrorOccurredNewUploadRequiredAsync();

                    Logger.LogEndOperationFailure("Evidence upload verification failed");

                    return ExecutionResult.Success;

                default:
                    // This is thrown inside the try in TryExecuteAsync, so an unhandled status
                    // ends up as Success rather than escaping.
                    throw new ArgumentException($"Unexpected validation status {validationStatus}", nameof(validationStatus));
            }
        }
    }
}
