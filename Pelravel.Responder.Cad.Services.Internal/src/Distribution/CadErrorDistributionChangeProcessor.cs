/*
 * Turns CAD error notices into a CadError payload and hands it to the download handler.
 * ExtractPayload copies the correlation id and message from the change's properties, so no
 * download is made. UpdateModelAsync then logs the correlation id and forwards both values.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Cad.Services.Internal.Distribution;

/// <summary>
/// An immutable pair of correlation id and message. As a struct, its default value has both
/// properties null.
/// </summary>
public struct CadError
{
    public CadError(string correlationId, string message)
    {
        CorrelationId = correlationId;
        Message = message;
    }

    public string CorrelationId { get; }
    public string Message { get; }
}

public class CadErrorDistributionChangeProcessor : BasePayloadFromChangeDistributionChangeProcessor<CadError>
{
    private readonly IDownloadCadHandler _downloadCadHandler;

    public CadErrorDistributionChangeProcessor(ILogger<CadErrorDistributionChangeProcessor> logger,
        IDownloadCadHandler downloadCadHandler)
        : base(logger, ResourceType.CadError, ItemType.CadMessage)
    {
        _downloadCadHandler = downloadCadHandler;
    }

    protected override CadError ExtractPayload(ChangeDetails details)
    {
        return new CadError(details.GetCorrelationId(), details.GetMessage());
    }

    protected override Task UpdateModelAsync(CadError error, CancellationToken cancellationToken)
    {
        Logger.LogInformation("Cad error received from distribution: {CorrelationId}", error.CorrelationId);
        // The handler is called directly, and the method returns an already completed task once
        // this call returns.
        _downloadCadHandler.HandleCadError(error.CorrelationId, error.Message, cancellationToken);

        return Task.CompletedTask;
    }
}
