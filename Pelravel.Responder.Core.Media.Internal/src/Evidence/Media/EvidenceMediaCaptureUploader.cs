/*
 * Records a media capture into local storage as the item's Full representation and then queues the
 * item for upload, as one sequential operation. StartCaptureAndQueueForUpload runs that operation
 * in the user session without awaiting it. The async method runs capture, then queueing, each
 * inside its own logging scope with start and end entries. If either step fails, the error is
 * logged and the recording is told about it. An item is only queued after its capture has been
 * stored.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Repositories;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.Media.Internal.Logging;
using Pelravel.Responder.Core.Media.Internal.Upload;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Media
{
    public class EvidenceMediaCaptureUploader : IEvidenceMediaCaptureUploader
    {
        private readonly IUserSessionService _sessionService;
        private readonly IEvidenceRepository _evidenceRepository;
        private readonly IEvidenceUploadService _uploadService;
        private readonly ILogger<IEvidenceMediaCaptureUploader> _logger;

        public EvidenceMediaCaptureUploader(IUserSessionService sessionService, IEvidenceRepository evidenceRepository, IEvidenceUploadService uploadService, ILogger<IEvidenceMediaCaptureUploader> logger)
        {
            _sessionService = sessionService;
            _evidenceRepository = evidenceRepository;
            _logger = logger;
            _uploadService = uploadService;
        }

        public void StartCaptureAndQueueForUpload(IEvidenceMediaRecording capture, IInternalEvidenceItem evidenceItem, string uploadFileName)
        {
            // Fire-and-forget: the session token is not passed on, and all errors are handled
            // inside CaptureAndQueueForUploadAsync.
            _sessionService.FireAndForgetInSession(
                token => CaptureAndQueueForUploadAsync(capture, evidenceItem, uploadFileName));
        }

        public async Task CaptureAndQueueForUploadAsync(IEvidenceMediaRecording capture,
            IInternalEvidenceItem evidenceItem, string uploadFileName)
        {
            // Null inputs end the operation silently, without logging or a capture error
            // notification.
            if (capture == null || evidenceItem == null)
                return;

            try
            {
                await CaptureAsync(capture, evidenceItem);
                // Runs only if the capture was stored successfully, since any capture failure
                // throws past this line.
                await QueueForUploadAsync(evidenceItem, uploadFileName);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error capturing and uploading media");
                // The recording is notified for a failure in either step, including a queueing
                // failure after the content was already stored.
                capture.NotifyCaptureError();
            }
        }

        private async Task CaptureAsync(IEvidenceMediaRecording capture, IInternalEvidenceItem evidenceItem)
        {
            using (_logger.NewScope(s => s.Capturing(evidenceItem)))
            {
                try
                {
                    _logger.LogStartOperation("Capturing");
                    // Passes the recording's capture method itself rather than its result, so the
                    // repository runs the capture as part of storing it.
                    await _evidenceRepository.PutAsync(EvidenceRepresentation.Full, evidenceItem.Id, capture.CaptureAsync);
                    // Marks Full available only after the store completes, which raises the item's
                    // availability events.
                    evidenceItem.NotifyRepresentationAvailable(EvidenceRepresentation.Full);
                    _logger.LogEndOperationSuccess("Capture succeeded");
                }
                catch (Exception e)
                {
                    _logger.LogEndOperationFailure(e, "Capture failed");
                    // Rethrows so the outer handler notifies the recording and the upload is
                    // skipped.
                    throw;
                }
            }
        }

        private async Task QueueForUploadAsync(IInternalEvidenceItem evidenceItem, string uploadFileName)
        {
            using (_logger.NewScope(s => s.QueueForUpload(evidenceItem)))
            {
                try
                {
                    _logger.LogStartOperation("Queueing for upload");
                    await _uploadService.QueueForUploadAsync(evidenceItem, evidenceItem.ContentType, uploadFileName);
                    _logger.LogEndOperationSuccess("Queue for upload succeeded");
                }
                catch (Exception e)
                {
                    _logger.LogEndOperationFailure(e, "Queue for upload failed");
                    // Rethrows so the outer handler logs the failure and notifies the recording.
                    throw;
                }
            }
        }
    }
}
