/*
 * Input for signing a unit on: the user's chosen parameters, and whether an earlier sign-on trace
 * should be removed.
 */
using Pelravel.Responder.Core.Preferences.Models;

namespace Pelravel.Responder.App.Services.Cad.Models;

public class CadBookOnParams
{
	/// <summary>
	/// Gets the user input params.
	/// </summary>
	public CadBookOnUserParams? UserParams { get; init; }

	/// <summary>
	/// Gets whether any previous book on trace (not session) should be removed.
	/// </summary>
	public bool RemovePreviousSession { get; init; }
}
