/*
 * Passes CAD success notices to the download handler, identified only by their correlation id.
 * ExtractPayload reads that id from the change, so no download is made. UpdateModelAsync logs the
 * id and calls HandleCadSuccess. This processor shares the CadMessage item type with the error
 * processor.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Cad.Services.Internal.Distribution;

public class CadSuccessDistributionChangeProcessor : BasePayloadFromChangeDistributionChangeProcessor<string>
{
    private readonly IDownloadCadHandler _downloadCadHandler;

    public CadSuccessDistributionChangeProcessor(ILogger<CadSuccessDistributionChangeProcessor> logger,
        IDownloadCadHandler downloadCadHandler)
        : base(logger, ResourceType.CadSuccess, ItemType.CadMessage)
    {
        _downloadCadHandler = downloadCadHandler;
    }

    protected override string ExtractPayload(ChangeDetails details)
    {
        return details.GetCorrelationId();
    }

    protected override Task UpdateModelAsync(string correlationId, CancellationToken cancellationToken)
    {
        Logger.LogInformation("Cad success received from distribution: {CorrelationId}", correlationId);
        // Returns only after this call returns; no message is passed, unlike the error path.
        _downloadCadHandler.HandleCadSuccess(correlationId, cancellationToken);

        return Task.CompletedTask;
    }
}
