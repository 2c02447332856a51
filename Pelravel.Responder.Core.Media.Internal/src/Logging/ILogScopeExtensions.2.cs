/*
 * Adds evidence, device and upload details to a log scope as named properties, and each method
 * returns the scope so calls can be chained. Recording, Capturing, QueueForUpload,
 * DownloadEvidence and GeneratePreview all go through EvidenceItem. EvidenceItem in turn calls the
 * single-value helpers, so the key names are the same whichever entry point is used.
 * PendingUpload, EvidenceDigest and the stage and status helpers describe the upload path.
 */
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Upload.Digester;
using Pelravel.Responder.Core.Media.Internal.Upload.Models;
using Pelravel.Responder.Core.Media.Internal.Upload.Uploader;
using Pelravel.Responder.Core.Media.Upload;
using Pelravel.Responder.Core.Media.Utils;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Extensions;



namespace Pelravel.Responder.Core.Media.Internal.Logging;

public static class ILogScopeExtensions
{
    /// <summary>
    /// A null device is accepted and logs a null device name.
    /// </summary>
    public static ILogScope Monitoring(
        this ILogScope scope, IMediaDeviceInfo? device)
        => scope.AddProperty("device", device?.Name);

    public static ILogScope Recording(
        this ILogScope scope, IEvidenceItem? item)
        => scope.EvidenceItem(item);

    public static ILogScope Capturing(
        this ILogScope scope, IEvidenceItem? item)
        => scope.EvidenceItem(item);

    public static ILogScope QueueForUpload(
        this ILogScope scope, IEvidenceItem? item)
        => scope.EvidenceItem(item);

    public static ILogScope DownloadEvidence(
        this ILogScope scope, IEvidenceItem? item)
        => scope.EvidenceItem(item);

    public static ILogScope GeneratePreview(
        this ILogScope scope, IEvidenceItem? item)
        => scope.EvidenceItem(item);

    /// <summary>
    /// A null item is accepted: all four properties are still added, each with a null value, so the
    /// set of keys is the same whether or not an item was given.
    /// </summary>
    public static ILogScope EvidenceItem(
        this ILogScope scope, IEvidenceItem? item)
        => scope
            .EvidenceId(item?.EvidenceId)
            .AttachmentId(item?.Id)
            .EvidenceType(item?.EvidenceType)
            .ContentType(item?.ContentType);

    public static ILogScope EvidenceId(
        this ILogScope scope, string? evidenceId)
        => scope.AddProperty("evidenceId", evidenceId);

    public static ILogScope AttachmentId(
        this ILogScope scope, string? attachmentId)
    => scope.AddProperty("attachmentId", attachmentId);

    public static ILogScope EvidenceType(
        this ILogScope scope, EvidenceType? evidenceType)
        => scope.AddProperty("evidenceType", evidenceType);

    public static ILogScope StartTime(
        this ILogScope scope, DateTimeOffset startTime)
        => scope.AddProperty("evidenceStartTime", startTime);

    public static ILogScope ContentType(
        this ILogScope scope, string? contentType)
        => scope.AddProperty("contentType", contentType);

    /// <summary>
    /// The scope is put in the evidence operation category before the operation itself is added, so
    /// each call tags both.
    /// </summary>
    public static ILogScope Operation(
        this ILogScope scope, ServiceOperation operation)
        => scope.OperationCategory(OperationCategory.Evidence)
            .AddProperty("operation", operation);

    /// <summary>
    /// The pending upload must not be null. Its Id goes under attachmentId, the same key
    /// EvidenceItem uses for an item's Id, and its start time is added as well.
    /// </summary>
    public static ILogScope PendingUpload(
        this ILogScope scope,
        IPendingUpload pendingUpload) => scope
            .AttachmentId(pendingUpload.Id)
            .EvidenceId(pendingUpload.EvidenceId)
            .ContentType(pendingUpload.ContentType)
            .StartTime(pendingUpload.StartTime);

    /// <summary>
    /// The digest must not be null; the hash and the byte length go in as two separate properties
    /// under the keys shown.
    /// </summary>
    public static ILogScope EvidenceDigest(
        this ILogScope scope,
        EvidenceDigest digest) => scope
            .AddProperty("evidenceSha1", digest.Sha256Hash)
            .AddProperty("evidenceLength", digest.Length);

    /// <summary>
    /// The stage is logged through GetEnumMemberValue rather than as the enum value itself.
    /// </summary>
    public static ILogScope PendingUploadState(
        this ILogScope scope, EvidenceUploadStage stage)
        => scope.AddProperty("pendingUploadState", stage.GetEnumMemberValue());

    public static ILogScope ValidationStatus(
        this ILogScope scope, EvidenceValidationStatus status) 
        => scope.AddProperty("validationState", status);
}
