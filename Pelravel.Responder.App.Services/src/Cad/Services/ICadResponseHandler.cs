/*
 * Callbacks for the outcome of a dispatch call; both have empty default bodies, so an implementer
 * overrides only the outcome it needs, and the other does nothing.
 */
using Pelravel.Responder.App.Services.Cad.Cad;
using System.Threading;

namespace Pelravel.Responder.App.Services.Cad.Services;

public interface ICadResponseHandler
{
	/// <summary>
	/// Callback invoked on successful call to the CAD.
	/// </summary>
	/// <param name="token">Cancellation token.</param>
	void HandleCadSuccess(CancellationToken token)
	{
	}

	/// <summary>
	/// Callback invoked on a failure with a call to the CAD.
	/// </summary>
	/// <param name="result">Result from the CAD operation.</param>
	/// <param name="token">Cancellation token.</param>
	void HandleCadFailure(CadResult result, CancellationToken token)
	{
	}
}
