/*
 * Handles current-session changes by downloading the whole current session from the CAD client and
 * passing it to the update handler. The base class is given the session resource and item types.
 * Each override here supplies one step the base class calls: fetching the DTO, applying it, or
 * adding log-scope properties. The change notice feeds only the logging, because the download step
 * takes no change details.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Cad.Services.Internal.SimpleClient;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Cad.Services.Internal.Distribution;

/// <summary>
/// Distribution change processor for current-session changes from Cad.
/// </summary>
/// <inheritdoc />
public class CadCurrentSessionDistributionChangeProcessor(
    ILogger<CadCurrentSessionDistributionChangeProcessor> logger,
    ICadUpdateHandler updateHandler,
    ISimpleCadClient client)
    : BaseSingletonDownloadDistributionChangeProcessor<SessionStatusAndContents>(
        logger, ResourceType.CadSession, ItemType.CadSession)
{
    private readonly ICadUpdateHandler _updateHandler = updateHandler;
    private readonly ISimpleCadClient _client = client;

    /// <summary>
    /// Logs the session status and id carried on the notice, read through the extension methods, so
    /// they can be compared with the downloaded values logged below.
    /// </summary>
    protected override void AddChangeScopes(ILogScope scope, ChangeDetails changeDetails)
    {
        scope.AddProperty("distributionCadSessionStatus", changeDetails.GetSessionStatus())
            .AddProperty("distributionCadSessionId", changeDetails.GetSessionId());
    }

    /// <summary>
    /// Both dto and its Session are null-checked, so a missing session still adds the properties
    /// (with null values) instead of throwing.
    /// </summary>
    protected override void AddUpdateScopes(ILogScope scope, SessionStatusAndContents dto)
    {
        scope.AddProperty("dtoCadSessionStatus", dto?.SessionStatus)
            .AddProperty("dtoCadSessionId", dto?.Session?.SessionId);
    }

    /// <summary>
    /// Gets no change details, so every change leads to the same fetch of the current session.
    /// </summary>
    protected override Task<SessionStatusAndContents> DownloadDtoAsync(CancellationToken cancellationToken)
    {
        return _client.GetCurrentSessionAsync(cancellationToken);
    }

    protected override Task UpdateModelAsync(SessionStatusAndContents dto, CancellationToken cancellationToken)
    {
        return _updateHandler.UpdateSessionAsync(dto, cancellationToken);
    }
}
