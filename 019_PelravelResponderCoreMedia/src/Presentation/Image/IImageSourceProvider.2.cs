using Pelravel.Responder.Core.Media.Evidence;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Media.Presentation.Image;

public interface IImageSourceProvider
{
    Task<object> GetImageSourceAsync(IEvidenceItem evidenceItem, EvidenceRepresentation representation);
}
