/*
 * Handles change notices for the current CAD session by downloading the session's status and
 * contents and handing them to the CAD update handler. Both the incoming notice and the downloaded
 * DTO add the session status and session id to the log scope, so the two can be compared in the
 * logs.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Cad.SimpleClient;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Internal.Cad.Distribution
{
    public class CadCurrentSessionDistributionChangeProcessor : BaseSingletonDownloadDistributionChangeProcessor<SessionStatusAndContents>
    {
        private readonly ICadUpdateHandler _updateHandler;
        private readonly ISimpleCadClient _client;

        public CadCurrentSessionDistributionChangeProcessor(ILogger<CadCurrentSessionDistributionChangeProcessor> logger,
            ICadUpdateHandler updateHandler, ISimpleCadClient client) 
            : base(logger, ResourceType.CurrentCadSession, ItemType.CadSession)
        {
            _updateHandler = updateHandler;
            _client = client;
        }

        /// <summary>
        /// Reads the session status and id from the notice's additional properties. Either value is
        /// null when the notice does not carry it.
        /// </summary>
        protected override void AddChangeScopes(ILogScope scope, ChangeDetails changeDetails)
        {
            scope
                .AddProperty("distributionCadSessionStatus", changeDetails.GetSessionStatus())
                .AddProperty("distributionCadSessionId", changeDetails.GetSessionId());
        }

        /// <summary>
        /// Uses null-conditional access, so a null DTO or a DTO with no session logs null values
        /// instead of throwing. Comparing these with the distribution values shows whether the
        /// download matched the notice.
        /// </summary>
        protected override void AddUpdateScopes(ILogScope scope, SessionStatusAndContents? dto)
        {
            scope
                .AddProperty("dtoCadSessionStatus", dto?.SessionStatus)
                .AddProperty("dtoCadSessionId", dto?.Session?.SessionId);
        }

        protected override Task<SessionStatusAndContents?> DownloadDtoAsync(CancellationToken cancellationToken)
        {
            // Always fetches the full current session rather than using data from the notice.
            return _client.GetCurrentSessionAsync(cancellationToken);
        }

        protected override Task UpdateModelAsync(SessionStatusAndContents dto, CancellationToken cancellationToken)
        {
            // Forwards the cancellation token so the update handler can stop a long session
            // update.
            return _updateHandler.UpdateSessionAsync(dto, cancellationToken);
        }
    }
}
