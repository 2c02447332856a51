/*
 * Turns a generated PDF stream and its filename into an evidence item queued for upload.
 */
using Pelravel.Responder.Core.Media.Evidence;
using System.IO;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Media.Capture.Generated;

public interface IGeneratedPdfCaptureService
{
    Task<IEvidenceItem> StartCaptureAndQueueForUploadAsync(Stream pdfStream, string filename);
}
