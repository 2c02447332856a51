/*
 * Defines the upload steps for a pending upload: initiate, send chunks, complete, then query
 * validation, which gives one of three outcomes.
 */
using Pelravel.Responder.Core.Media.Internal.Upload.Models;

namespace Pelravel.Responder.Core.Media.Internal.Upload.Uploader;

public enum EvidenceValidationStatus
{
    Pending,
    Success,
    Failure
}

public interface IEvidenceUploader
{
    Task InitiateUploadAsync(IPendingUpload pendingUpload, CancellationToken token);

    Task UploadChunksAsync(IPendingUpload pendingUpload, CancellationToken cancellationToken);

    Task CompleteUploadAsync(IPendingUpload pendingUpload, CancellationToken token);

    /// <summary>
    /// Returns one of Pending, Success or Failure for the upload's validation.
    /// </summary>
    Task<EvidenceValidationStatus> GetValidationStatusAsync(IPendingUpload pendingUpload, CancellationToken token);
}
