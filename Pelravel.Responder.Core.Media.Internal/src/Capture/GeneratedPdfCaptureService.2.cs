/*
 * Takes a finished PDF as a stream and starts it as evidence. It wraps the stream in a recording
 * and creates an internal evidence item under a new random id. It then marks the item as capturing
 * with the PDF content type. Finally it hands both to the media capture uploader and returns the
 * item once that call finishes.
 */
using Pelravel.Responder.Core.Media.Capture.Generated;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Media;

namespace Pelravel.Responder.Core.Media.Internal.Capture;

public class GeneratedPdfCaptureService : IGeneratedPdfCaptureService
{
    private const string ContentType = "application/pdf";
    private readonly IEvidenceMediaCaptureUploader _mediaCaptureUploader;
    private readonly IInternalEvidenceService _evidenceService;

    public GeneratedPdfCaptureService(IEvidenceMediaCaptureUploader mediaCaptureUploader, IInternalEvidenceService evidenceService)
    {
        _mediaCaptureUploader = mediaCaptureUploader;
        _evidenceService = evidenceService;
    }

    public async Task<IEvidenceItem> StartCaptureAndQueueForUploadAsync(Stream pdfStream, string filename)
    {
        var mediaCapture = new GeneratedPdfMediaCapture(pdfStream);
        // A new GUID on each call gives every generated PDF its own evidence id.
        var item = _evidenceService.GetOrCreateInternalItem(Guid.NewGuid().ToString(), EvidenceType.GeneratedPdf);
        item.SetCapturing(ContentType);

        await _mediaCaptureUploader.CaptureAndQueueForUploadAsync(mediaCapture, item, filename);
        return item;
    }
}
