/*
 * Contract for downloading the agency spec and delivering the results to the supplied handler,
 * with cancellation supported.
 */
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Configuration.Services;

namespace Pelravel.Responder.Core.Configuration.Internal.Spec.Comms;

public interface IAgencySpecDownloader
{
    Task DownloadAsync(ISpecDownloadHandler downloadHandler, CancellationToken cancellationToken);
}
