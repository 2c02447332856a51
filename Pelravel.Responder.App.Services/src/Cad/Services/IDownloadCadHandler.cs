/*
 * Callbacks for the outcome of a CAD download, each keyed by correlation id; the error callback
 * also receives the CadResult.
 */
using System.Threading;

namespace Pelravel.Responder.App.Services.Cad.Services;
public interface IDownloadCadHandler
{
    void HandleCadSuccess(string correlationId, CancellationToken token);
    void HandleCadError(string correlationId, Cad.CadResult response, CancellationToken token);
}
