/*
 * Internal view of the current session that combines the public session contract with the
 * root-model lock and adds booking off.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Cad;
using Pelravel.Responder.Cad.Services.Internal.Screens;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.DataModel.Services.Localization;
using Pelravel.Responder.Core.DataModel.Services.PlatformSchema;
using Pelravel.Responder.Core.GatewayClients.Client.Cad.V2.Reconnecting;

namespace Pelravel.Responder.Cad.Services.Internal.Models;

public interface ICadCurrentSessionInternal : ICadCurrentSession, ICadRootModel
{
    /// <summary>
    /// Unlike ISimpleCadClient.BookOffAsync, it takes no cancellation token and yields a CadResult
    /// rather than a string.
    /// </summary>
    Task<CadResult> BookOffAsync(string sessionId, bool keepUnitActive);
}
