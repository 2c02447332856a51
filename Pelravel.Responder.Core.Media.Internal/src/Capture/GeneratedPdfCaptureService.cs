/*
 * Turns a generated PDF stream into a new evidence item and hands it to the capture uploader,
 * returning the item once capture and queuing finish.
 */
using System.IO;
using Pelravel.Responder.Core.Media.Capture.Generated;
using Pelravel.Responder.Core.Media.Internal.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Media;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;

namespace Pelravel.Responder.Core.Media.Internal.Capture
{
    public class GeneratedPdfCaptureService(
        IEvidenceMediaCaptureUploader mediaCaptureUploader,
        IInternalEvidenceService evidenceService)
        : IGeneratedPdfCaptureService
    {
        private const string ContentType = "application/pdf";

        public async Task<IEvidenceItem> StartCaptureAndQueueForUploadAsync(Stream pdfStream, string filename)
        {
            var mediaCapture = new GeneratedPdfMediaCapture(pdfStream);
            // A fresh GUID is used as the id, so each call creates a new PDF item rather than
            // reusing one.
            var item = evidenceService.GetOrCreateInternalItem(Guid.NewGuid().ToString(), EvidenceType.Pdf);
            
            // The content type is set before capture starts, so the item is already capturing as
            // application/pdf.
            item.SetCapturing(ContentType);

            await mediaCaptureUploader.CaptureAndQueueForUploadAsync(mediaCapture, item, filename);
            
            return item;
        }
    }
}
