/*
 * Turns a CAD result into user-facing error text. A missing internet connection gives the
 * communications message. Otherwise the error code is prefixed to the message, unless the code is
 * UnknownError (the code a result carries by default) or the caller turns the prefix off.
 */
using Pelravel.Responder.App.Services.Cad.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;

namespace Pelravel.Responder.App.ViewModels.Cad.Extensions;

public static class CadResultExtensions
{
	public static string ToErrorMessage(this CadResult result, bool includeErrorCode = true)
	{
		if (result.IsNoInternetException)
		{
			return Resources.Infrastructure_CommsError;
		}
		if (result.ErrorCode != ApiErrorErrorCode.UnknownError && includeErrorCode)
		{
			return $"{result.ErrorCode}: {result.Message}";
		}
		return result.Message;
	}
}
