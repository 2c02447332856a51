/*
 * Base for processors whose changes carry no per-item state. Updates call one model update with
 * only the change's token. Deletes, by default, log a warning and complete without doing anything.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Core.Distribution.Processor;

public abstract class BaseIgnoreChangeDistributionChangeProcessor
    : BaseDistributionChangeProcessor<object>
{
    protected BaseIgnoreChangeDistributionChangeProcessor(ILogger logger,
        ResourceType resourceType, ItemType itemType)
    : base(logger, resourceType, itemType)
    {
    }

    protected override Task UpdateAsync(ChangeProcessorContext context)
    {
        // Only the token is passed on, so an override cannot tell which item changed.
        return UpdateModelAsync(context.CancellationToken);
    }

    protected override Task DeleteAsync(ChangeProcessorContext context)
    {
        return DeleteModelAsync(context.CancellationToken);
    }

    protected abstract Task UpdateModelAsync(CancellationToken cancellationToken);

    protected virtual Task DeleteModelAsync(CancellationToken cancellationToken)
    {
        // The delete still counts as a success, so the change is not marked with an exception or
        // retried.
        Logger.LogWarning("Ignoring distribution delete - not supported");
        return Task.CompletedTask;
    }
}
