/*
 * Makes a preview representation (thumbnail or placeholder) of an imported file and stores it for
 * the evidence item; false when none could be made.
 */
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Media.Evidence;
using Windows.Storage;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.Media;

public interface IImportedMediaPreviewGenerator
{
    Task<bool> TryGenerateAndStorePreview(StorageFile file, IEvidenceItem evidenceItem,
        EvidenceRepresentation representation, CancellationToken cancellationToken);
}
