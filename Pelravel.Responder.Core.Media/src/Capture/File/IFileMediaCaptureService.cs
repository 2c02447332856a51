/*
 * Declares a service that turns an array of file strings into file captures, then starts capturing
 * them and queues them for upload, returning evidence items; import failures are reported through
 * the FailureRaised event.
 */
using Pelravel.Responder.Core.Media.Evidence;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Media.Capture.File;

public interface IFileMediaCaptureService
{
    event EventHandler<FailedImportEventArgs> FailureRaised;

    Task<IReadOnlyCollection<IFileMediaCapture>> CreateFilesAsync(string[] files);

    IReadOnlyCollection<IEvidenceItem> StartCaptureAndQueueForUpload(IReadOnlyCollection<IFileMediaCapture> fileCaptures);
}
