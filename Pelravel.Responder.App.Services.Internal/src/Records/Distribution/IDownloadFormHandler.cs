/*
 * Receives each stage of downloading a form: pending, error, the downloaded response, access
 * denied by the server and deletion on the server. Every stage except the downloaded response is
 * keyed by form id.
 */
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.App.Services.Internal.Records.Distribution
{
    public interface IDownloadFormHandler
    {
        /// <summary>
        /// When a download becomes pending, this returns a Workflow, or null.
        /// </summary>
        Task<Workflow?> OnPendingFormDownloadAsync(string id, CancellationToken cancellationToken);
        Task OnErrorDownloadingAsync(string id, CancellationToken cancellationToken);
        Task HandleDownloadedFormAsync(FormResponse formResponse, CancellationToken cancellationToken);
        Task HandleServerAccessDeniedAsync(string id, CancellationToken cancellationToken);
        Task HandleServerDeleteAsync(string id, CancellationToken cancellationToken);
        Task WaitUntilSaved(string id, CancellationToken cancellationToken);
    }
}
