/*
 * Receives download outcomes by correlation ID: success, or an error with a message, each with a
 * cancellation token.
 */
using System.Threading;

namespace Pelravel.Responder.Cad.Services.Services;

public interface IDownloadCadHandler 
{
    void HandleCadSuccess(string correlationId, CancellationToken token);
    void HandleCadError(string correlationId, string message, CancellationToken token);
}
