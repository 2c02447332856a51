/*
 * Turns a CAD success change notice into its correlation id and tells the download handler that
 * the matching request succeeded. Unlike the error processor, it builds no result object; the
 * correlation id alone is the payload.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Internal.Cad.Distribution
{
    public class CadSuccessDistributionChangeProcessor
        : BasePayloadFromChangeDistributionChangeProcessor<string>
    {
        private readonly IDownloadCadHandler _downloadCadHandler;

        public CadSuccessDistributionChangeProcessor(
            ILogger<CadSuccessDistributionChangeProcessor> logger,
            IDownloadCadHandler downloadCadHandler) 
            : base(logger, ResourceType.CadSuccess, ItemType.CadResponse)
        {
            _downloadCadHandler = downloadCadHandler;
        }

        /// <summary>
        /// The payload is just the notice's correlationId property. It is null when that property
        /// is absent.
        /// </summary>
        protected override string? ExtractPayload(ChangeDetails details)
        {
            return details.GetCorrelationId();
        }

        /// <summary>
        /// Logs the correlation id and reports success to the handler. The method then reports
        /// completion at once.
        /// </summary>
        protected override Task UpdateModelAsync(string correlationId, CancellationToken cancellationToken)
        {
            Logger.LogInformation("Cad success received from distribution: {CorrelationId}", correlationId);
            _downloadCadHandler.HandleCadSuccess(correlationId, cancellationToken);
            return Task.CompletedTask;
        }
    }
}
