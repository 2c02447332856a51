/*
 * Queues an evidence item for upload with its MIME type and file name.
 */
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;

namespace Pelravel.Responder.Core.Media.Internal.Upload
{
    public interface IEvidenceUploadService
    {
        Task QueueForUploadAsync(IInternalEvidenceItem item, string mimeType, string fileName);
    }
}
