/*
 * Supplies a template stream and streams for named resources, the input that the IPrintService
 * methods take.
 */
using System.IO;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Platform.Printing;

public interface IPrintable
{
    Task<Stream> GetTemplateAsync();
    Task<Stream> GetResourceAsync(string resourceName);
}
