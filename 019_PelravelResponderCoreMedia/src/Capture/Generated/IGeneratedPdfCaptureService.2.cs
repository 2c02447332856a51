using Pelravel.Responder.Core.Media.Evidence;
using System.IO;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Media.Capture.Generated;

public interface IGeneratedPdfCaptureService
{
    Task<IEvidenceItem> StartCaptureAndQueueForUploadAsync(Stream pdfStream, string filename);
}
