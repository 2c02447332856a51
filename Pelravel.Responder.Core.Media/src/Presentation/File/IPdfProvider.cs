/*
 * Supplies the PDF content of an evidence item as a stream.
 */
using Pelravel.Responder.Core.Media.Evidence;
using System.IO;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Media.Presentation.File;

public interface IPdfProvider
{
    public Task<Stream> GetPdfStream(IEvidenceItem evidenceItem);
}
