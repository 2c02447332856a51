/*
 * Opens the original stored copy of a PDF evidence item as a read stream, refusing a null item or
 * any other evidence type.
 */
using System.IO;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Repositories;
using Pelravel.Responder.Core.Media.Presentation.File;

namespace Pelravel.Responder.Core.Media.Internal.Presentation.File;

public class PdfProvider(IEvidenceRepository evidenceRepository) : IPdfProvider
{
    /// <summary>
    /// Retrieves the PDF file from the evidence item
    /// </summary>
    
    public async Task<Stream> GetPdfStream(IEvidenceItem evidenceItem)
    {
        // Null items and non-PDF items raise the same ArgumentException.
        if (evidenceItem is null || evidenceItem.EvidenceType != EvidenceType.Pdf)
        {
            throw new ArgumentException("Evidence type is not PDF");
        }

        // The returned stream is not disposed here, so the caller must dispose it.
        return await evidenceRepository.OpenReadStreamAsync(EvidenceRepresentation.Full, evidenceItem.Id);
    }
}
