/*
 * Resolves the chosen representation of an evidence item to an image source, returned as a plain
 * object.
 */
using Pelravel.Responder.Core.Media.Evidence;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Media.Presentation.Image;

public interface IImageSourceProvider
{
    Task<object> GetImageSourceAsync(IEvidenceItem evidenceItem, EvidenceRepresentation representation);
}
