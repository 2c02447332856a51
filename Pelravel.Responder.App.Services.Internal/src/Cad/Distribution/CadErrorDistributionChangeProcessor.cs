/*
 * Turns a CAD error change notice into a failed CadResult and passes it to the download handler,
 * keyed by correlation id. The payload is built from the notice's message, correlation id and
 * error code. An error code that cannot be mapped to ApiErrorErrorCode is logged and replaced by
 * FailedProcessingMessage, so a failure result is always produced.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Cad;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Internal.Cad.Distribution
{
    public class CadErrorDistributionChangeProcessor : BasePayloadFromChangeDistributionChangeProcessor<CadResult>
    {
        private readonly IDownloadCadHandler _downloadCadHandler;

        public CadErrorDistributionChangeProcessor(
            ILogger<CadErrorDistributionChangeProcessor> logger, IDownloadCadHandler downloadCadHandler)
            : base(logger, ResourceType.CadError, ItemType.CadResponse)
        {
            _downloadCadHandler = downloadCadHandler;
        }

        /// <summary>
        /// Builds the result only from the notice's additional properties; nothing is downloaded.
        /// The message and the correlation id may each be null.
        /// </summary>
        protected override CadResult ExtractPayload(ChangeDetails details)
        {
            var message = details.GetMessage();
            var correlationId = details.GetCorrelationId();
            return CadResult.Failure(message, GetErrorCode(details), correlationId);
        }

        /// <summary>
        /// Hands the error to the handler under the result's correlation id. The method then
        /// reports completion at once.
        /// </summary>
        protected override Task UpdateModelAsync(CadResult error, CancellationToken cancellationToken)
        {
            Logger.LogInformation("Cad error received from distribution: {CorrelationId}", error.CorrelationId);
            _downloadCadHandler.HandleCadError(error.CorrelationId, error, cancellationToken);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The raw string goes through GetOptionalEnumMemberFromValue, and a null result triggers
        /// the fallback. For example, a missing errorCode property gives null, which logs an error
        /// and returns FailedProcessingMessage.
        /// </summary>
        private ApiErrorErrorCode GetErrorCode(ChangeDetails details)
        {
            var errorCode = details.GetErrorCode().GetOptionalEnumMemberFromValue<ApiErrorErrorCode>();
            if (errorCode == null)
            {
                // Reads the raw code again so the log shows the exact string that failed to
                // convert.
                Logger.LogError("Unable to convert error code from distribution change details: {ErrorCode}",
                    details.GetErrorCode());
            }

            return errorCode ?? ApiErrorErrorCode.UnknownError;
        }
    }
}
