/*
 * Callbacks for the outcome of a CAD download, keyed by correlation id, where the error path also
 * receives a message.
 */
using System.Threading;

namespace Pelravel.Responder.Cad.Services.Services
{
    public interface IDownloadCadHandler
    {
        void HandleCadSuccess(string correlationId, CancellationToken token);
        void HandleCadError(string correlationId, string message, CancellationToken token);
    }
}
