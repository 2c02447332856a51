/*
 * Declares a cancellable asynchronous agency specification download that works through a supplied
 * download handler.
 */
using Pelravel.Responder.Core.Configuration.Services;

namespace Pelravel.Responder.Core.Configuration.Internal.Spec.Comms;

public interface IAgencySpecDownloader
{
    Task DownloadAsync(ISpecDownloadHandler downloadHandler, CancellationToken cancellationToken);
}
