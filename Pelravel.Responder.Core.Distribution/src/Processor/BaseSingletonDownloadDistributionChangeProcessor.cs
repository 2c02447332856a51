/*
 * Template for a resource with no key, whose state is the downloaded DTO itself.
 * PrepareUpdateAsync fetches through the base class's ThrottleDownloadAsync on every run, because
 * unlike the keyed variant there is no completion flag. UpdateAsync passes the result to
 * UpdateModelAsync. The scope hook is empty, and deletes only log a warning unless overridden.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Distribution.Processor
{
    public abstract class BaseSingletonDownloadDistributionChangeProcessor<TDto> : BaseDistributionChangeProcessor<TDto>
    {
        #region Protected Methods
        protected abstract Task<TDto?> DownloadDtoAsync(CancellationToken cancellationToken);

        protected abstract Task UpdateModelAsync(TDto? dto, CancellationToken cancellationToken);
        #endregion

        #region Constructors
        protected BaseSingletonDownloadDistributionChangeProcessor(ILogger logger, ResourceType resourceType, ItemType itemType)
            : base(logger, resourceType, itemType, DefaultMaxConcurrentChanges, DefaultMaxConcurrentDownloads)
        {
        }
        #endregion

        #region BaseDistributionChangeProcessor Methods
        protected override async Task PrepareUpdateAsync(ChangeProcessorContext context)
        {
            // Has no guard, so each call downloads again and replaces the state.
            await ThrottleDownloadAsync(DownloadAndRecordDtoAsync, context);
        }

        protected async Task DownloadAndRecordDtoAsync(ChangeProcessorContext context)
        {
            // Overwrites any earlier state, and stores a null result as is.
            context.State = await DownloadDtoAsync(context.CancellationToken);
        }

        protected override Task UpdateAsync(ChangeProcessorContext context)
        {
            return UpdateModelAsync(context.State, context.CancellationToken);
        }

        protected override void AddUpdateScopes(ILogScope scope, ChangeProcessorContext context)
        {
            AddUpdateScopes(scope, context.State);
        }

        /// <summary>
        /// Hook for adding update details to the log scope; it is empty by default.
        /// </summary>
        protected virtual void AddUpdateScopes(ILogScope scope, TDto? dto)
        {
        }

        protected override Task DeleteAsync(ChangeProcessorContext context)
        {
            return DeleteModelAsync(context.CancellationToken);
        }
        #endregion

        #region DeleteModelAsync
        /// <summary>
        /// By default deletes are ignored: the method logs a warning and completes normally, so
        /// override it to clear the model.
        /// </summary>
        protected virtual Task DeleteModelAsync(CancellationToken cancellationToken)
        {
            Logger.LogWarning("Ignoring distribution delete - not supported");

            return Task.CompletedTask;
        }
        #endregion
    }
}
