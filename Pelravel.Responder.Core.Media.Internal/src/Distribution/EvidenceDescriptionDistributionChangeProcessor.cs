/*
 * Keeps evidence descriptions in step with description changes pushed by the distribution service,
 * keyed by the string read from each change's "id" property. A download is refused while the local
 * description has unsent or in-flight edits, so a server copy never overwrites them. When the item
 * exists but has no server evidence id yet, the description representation is flagged as requested
 * instead. Downloaded descriptions are written straight into the item, and delete changes are only
 * logged.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Media.Internal.Evidence;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.GatewayClients.Generated.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models.Description;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Media.Internal.Distribution;

public class EvidenceDescriptionDistributionChangeProcessor : BaseKeyedDownloadDistributionChangeProcessor<string, DescriptionDto>
{
    private readonly IFactory<IEvidenceClient> _evidenceClientFactory;
    private readonly IInternalEvidenceService _evidenceService;

    public EvidenceDescriptionDistributionChangeProcessor
    (
        ILogger<EvidenceDescriptionDistributionChangeProcessor> logger,
        IFactory<IEvidenceClient> evidenceClientFactory,
        IInternalEvidenceService evidenceService
    ) : base(
        logger,
        ResourceType.EvidenceDistribution,
        ItemType.EvidenceDescription
    )
    {
        _evidenceClientFactory = evidenceClientFactory;
        _evidenceService = evidenceService;
    }
    
    /// <summary>
    /// Each access calls the factory's Create, so every download asks for a client afresh.
    /// </summary>
    private IEvidenceClient Client => _evidenceClientFactory.Create();
    
    protected override string? ExtractKey(ChangeDetails changeDetails)
    {
        return changeDetails.GetAdditionalPropertyString("id");
    }

    protected override async Task<DescriptionDto> DownloadDtoAsync(string key, CancellationToken cancellationToken)
    {
        var evidenceItem = _evidenceService.GetInternalItemById(key);
        var evidenceId = evidenceItem?.EvidenceId;
        var sendStatus = evidenceItem?.DescriptionSendStatus;
        
        // A missing item leaves sendStatus null, which matches neither case, so control falls
        // through to the not-found branch below.
        if (sendStatus is DescriptionSendStatus.Unsent or DescriptionSendStatus.Sending)
        {
            throw new DistributionProcessingException("Locally modified, ignoring distribution change", false);
        }
            
        if (evidenceId != null)
        {
            return await Client.GetEvidenceFileDescriptionAsync(evidenceId, cancellationToken);
        }
        
        // Reached only when the item exists without an evidence id: the item is marked as wanting
        // its description, and this change is dropped with an exception.
        if (evidenceItem != null)
        {
            evidenceItem.RequestRepresentation(EvidenceRepresentation.Description);
            Logger.LogInformation("Requesting description download pending evidence id");
            
            throw new DistributionProcessingException("Evidence id not yet available", false);
        }
        Logger.LogError("Did not find evidence item for attachment id {attachmentId}", key);

        throw new DistributionProcessingException("No evidence item found", true);
    }
    protected override Task UpdateModelAsync
        (string key, DescriptionDto dto, DateTimeOffset? expiryDate, CancellationToken cancellationToken)
    {
        var item = _evidenceService.GetInternalItemById(key);
        // The item may be gone by now; the null check skips the write rather than failing.
        item?.SetDescriptionFromDownload(dto.Description);

        return Task.CompletedTask;
    }

    protected override Task DeleteModelAsync(string key, CancellationToken cancellationToken)
    {
        Logger.LogWarning(
            "Ignoring unexpected description delete distribution change for attachment id {attachmentId}", key);

        return Task.CompletedTask;
    }
}
