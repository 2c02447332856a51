/*
 * Adds evidence and upload details to a log scope as named properties. Every method returns the
 * scope so calls can be chained. The helpers for recording, capturing, queueing, downloading and
 * previews all attach the same set of properties through EvidenceItem. PendingUpload,
 * EvidenceDigest and the stage and status helpers describe the upload path.
 */
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Upload.Digester;
using Pelravel.Responder.Core.Media.Internal.Upload.Models;
using Pelravel.Responder.Core.Media.Internal.Upload.Uploader;
using Pelravel.Responder.Core.Media.Upload;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Media.Internal.Logging
{
    /// <summary>
    /// Custom extensions for <see cref="ILogScope"/>.
    /// </summary>
    public static class ILogScopeExtensions
    {
        /// <summary>
        /// device?.Name passes a null name when no device is given.
        /// </summary>
        public static ILogScope Monitoring(this ILogScope scope, IMediaDeviceInfo device)
        {
            return scope.AddProperty("device", device?.Name);
        }

        public static ILogScope Recording(this ILogScope scope, IEvidenceItem item)
        {
            return scope.EvidenceItem(item);
        }

        public static ILogScope Capturing(this ILogScope scope, IEvidenceItem item)
        {
            return scope.EvidenceItem(item);
        }

        public static ILogScope QueueForUpload(this ILogScope scope, IEvidenceItem item)
        {
            return scope.EvidenceItem(item);
        }

        public static ILogScope DownloadEvidence(this ILogScope scope, IEvidenceItem item)
        {
            return scope.EvidenceItem(item);
        }

        public static ILogScope GeneratePreview(this ILogScope scope, IEvidenceItem item)
        {
            return scope.EvidenceItem(item);
        }

        /// <summary>
        /// A null item is accepted: each of the four properties is then added with a null value,
        /// under the same key names the single-value helpers below use.
        /// </summary>
        public static ILogScope EvidenceItem(this ILogScope scope, IEvidenceItem item)
        {
            return scope
                .EvidenceId(item?.EvidenceId)
                .AttachmentId(item?.Id)
                .EvidenceType(item?.EvidenceType)
                .ContentType(item?.ContentType);
        }

        public static ILogScope EvidenceId(this ILogScope scope, string evidenceId)
        {
            return scope.AddProperty("evidenceId", evidenceId);
        }

        public static ILogScope AttachmentId(this ILogScope scope, string attachmentId)
        {
            return scope.AddProperty("attachmentId", attachmentId);
        }

        public static ILogScope EvidenceType(this ILogScope scope, EvidenceType? evidenceType)
        {
            return scope.AddProperty("evidenceType", evidenceType);
        }

        public static ILogScope StartTime(this ILogScope scope, System.DateTimeOffset startTime)
        {
            return scope.AddProperty("evidenceStartTime", startTime);
        }

        public static ILogScope ContentType(this ILogScope scope, string contentType)
        {
            return scope.AddProperty("contentType", contentType);
        }

        /// <summary>
        /// Tags the scope as a service operation before naming which operation it is.
        /// </summary>
        public static ILogScope Operation(this ILogScope scope, ServiceOperation operation)
        {
            return scope.OperationCategory(OperationCategory.Application).AddProperty("operation", operation);
        }

        /// <summary>
        /// The pending upload must not be null; its Id goes under attachmentId, matching what
        /// EvidenceItem logs for an item's Id, and its start time is added as well.
        /// </summary>
        public static ILogScope PendingUpload(this ILogScope scope, IPendingUpload pendingUpload)
        {
            return scope
                .AttachmentId(pendingUpload.Id)
                .EvidenceId(pendingUpload.EvidenceId)
                .ContentType(pendingUpload.ContentType)
                .StartTime(pendingUpload.StartTime);
        }

        /// <summary>
        /// The digest must not be null; the hash and the byte length are logged as two separate
        /// properties.
        /// </summary>
        public static ILogScope EvidenceDigest(this ILogScope scope, EvidenceDigest digest)
        {
            return scope
                .AddProperty("evidenceSha1", digest.Sha256Hash)
                .AddProperty("evidenceLength", digest.Length);
        }

        /// <summary>
        /// The stage is logged through GetEnumMemberValue rather than as the enum itself.
        /// </summary>
        public static ILogScope PendingUploadState(this ILogScope scope, EvidenceUploadStage stage)
        {
            return scope.AddProperty("pendingUploadState", stage.GetEnumMemberValue());
        }

        public static ILogScope ValidationStatus(this ILogScope scope, EvidenceValidationStatus status)
        {
            return scope.AddProperty("validationState", status);
        }
    }
}
