/*
 * Callbacks for CAD request outcomes. Both methods have empty default bodies, so implementers
 * override only what they need.
 */
using System.Threading;


namespace Pelravel.Responder.Cad.Services.Services
{
  public interface ICadResponseHandler
  {
    void HandleCadSuccess(CancellationToken token) { }
    void HandleCadFailure(string message, CancellationToken token) { }
  }
}
