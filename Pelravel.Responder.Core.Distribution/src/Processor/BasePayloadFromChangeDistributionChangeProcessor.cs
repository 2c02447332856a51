/*
 * Template for changes whose data comes from the change itself instead of a download.
 * PopulateState stores whatever ExtractPayload returns as the state. There is no
 * PrepareUpdateAsync override, so updates pass that payload straight to UpdateModelAsync. Deletes
 * receive the same payload, and unless DeleteModelAsync is overridden they only log a warning.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Distribution.Processor
{
    public abstract class BasePayloadFromChangeDistributionChangeProcessor<TPayload> : BaseDistributionChangeProcessor<TPayload>
    {
        #region Protected Methods
        /// <summary>
        /// A null return is stored and handed to UpdateModelAsync or DeleteModelAsync unchanged.
        /// </summary>
        protected abstract TPayload? ExtractPayload(ChangeDetails details);

        protected abstract Task UpdateModelAsync(TPayload? payload, CancellationToken cancellationToken);
        #endregion

        #region Constructors
        protected BasePayloadFromChangeDistributionChangeProcessor(ILogger logger, ResourceType resourceType, ItemType itemType)
            : base(logger, resourceType, itemType, DefaultMaxConcurrentChanges, DefaultMaxConcurrentDownloads)
        {
        }
        #endregion

        #region BaseDistributionChangeProcessor<TPayload> Methods
        protected override void PopulateState(ChangeProcessorContext context)
        {
            context.State = ExtractPayload(context.Details);
        }

        protected override Task UpdateAsync(ChangeProcessorContext context)
        {
            return UpdateModelAsync(context.State, context.CancellationToken);
        }

        protected override Task DeleteAsync(ChangeProcessorContext context)
        {
            return DeleteModelAsync(context.State, context.CancellationToken);
        }
        #endregion

        #region DeleteModelAsync
        /// <summary>
        /// Completes normally, so a delete does not fail here even though nothing is removed;
        /// override it to support deletes.
        /// </summary>
        protected virtual Task DeleteModelAsync(TPayload? payload, CancellationToken cancellationToken)
        {
            Logger.LogWarning("Ignoring distribution delete - not supported");

            return Task.CompletedTask;
        }
        #endregion
    }
}
