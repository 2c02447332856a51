/*
 * Contracts for importing files as evidence. CreateFilesAsync wraps file paths as captures, each
 * carrying its size, date and any error. StartCaptureAndQueueForUpload then turns those captures
 * into evidence items queued for upload, and failed imports are counted through FailureRaised.
 */
using Pelravel.Responder.Infrastructure.Util.File;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Media.Capture.File;

public enum FileMediaCaptureError
{
    None,
    ExceedsFileSize,
    Unknown
}
public interface IFileMediaCapture
{
    string Filename { get; }
    DateTimeOffset CreationDate { get; set; }
    FileSize FileSize { get; }
    FileMediaCaptureError Error { get; }
    string FilePath { get; }
    Task<object?> GetThumbnailAsync();
    
}

public interface IFileMediaCaptureService
{
    event EventHandler<FailedImportEventArgs> FailureRaised;
    Task<IReadOnlyCollection<IFileMediaCapture>> CreateFilesAsync(string[] files);
    IReadOnlyCollection<Evidence.IEvidenceItem> StartCaptureAndQueueForUpload(IReadOnlyCollection<IFileMediaCapture> fileCaptures);
}
