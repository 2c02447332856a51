/*
 * Template for changes that name one resource by key and fetch its current data before storing it.
 * PopulateState builds a fresh KeyedDtoChangeProcessorState holding the key from ExtractKey, and
 * PopulateId turns that key into the change Id. PrepareUpdateAsync downloads the DTO once through
 * the base class's ThrottleDownloadAsync. UpdateAsync then passes the key, the DTO and the
 * change's expiry date to UpdateModelAsync, while deletes go straight to DeleteModelAsync with no
 * download. The finalize hooks and the scope hook do nothing unless overridden.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Distribution.Processor
{
    public abstract class BaseKeyedDownloadDistributionChangeProcessor<TKey, TDto> : BaseDistributionChangeProcessor<KeyedDtoChangeProcessorState<TKey, TDto>>
    {
        #region Protected Methods
        /// <summary>
        /// A null result is not checked here: it yields a null Id and reaches the download, update
        /// and delete calls as is.
        /// </summary>
        protected abstract TKey? ExtractKey(ChangeDetails changeDetails);

        protected abstract Task<TDto?> DownloadDtoAsync(TKey key, CancellationToken cancellationToken);

        /// <summary>
        /// dto is whatever the download recorded and may be null; expiryDate comes from the change
        /// details and may be null too.
        /// </summary>
        protected abstract Task UpdateModelAsync(TKey key, TDto? dto, DateTimeOffset? expiryDate, CancellationToken cancellationToken);

        protected abstract Task DeleteModelAsync(TKey key, CancellationToken cancellationToken);
        #endregion

        #region Constructors
        /// <summary>
        /// Uses the base class's default limits for concurrent changes and concurrent downloads.
        /// </summary>
        protected BaseKeyedDownloadDistributionChangeProcessor(ILogger logger, ResourceType resourceType, ItemType itemType)
            : base(logger, resourceType, itemType, DefaultMaxConcurrentChanges, DefaultMaxConcurrentDownloads)
        {
        }
        #endregion

        #region BaseDistributionChangeProcessor<KeyedDtoChangeProcessorState<TKey,TDto>> Methods
        protected override void PopulateState(ChangeProcessorContext context)
        {
            // Replaces any earlier state, so DownloadComplete starts false and the next
            // preparation downloads again.
            context.State = new KeyedDtoChangeProcessorState<TKey, TDto>
            {
                Key = ExtractKey(context.Details)
            };
        }

        protected override void PopulateId(ChangeProcessorContext context)
        {
            // Reads the key that PopulateState stored, so this depends on PopulateState having run
            // for the same context.
            context.Id = ConvertKeyToId(context.State.Key);
        }

        protected override async Task PrepareUpdateAsync(ChangeProcessorContext context)
        {
            // Skips the fetch when this state already has one, so a successfully downloaded change
            // is fetched only once. A download that threw leaves the flag false, and the next
            // preparation tries again.
            if (false == context.State.DownloadComplete)
            {
                await ThrottleDownloadAsync(DownloadAndRecordDtoAsync, context);
            }
        }

        protected async Task DownloadAndRecordDtoAsync(ChangeProcessorContext context)
        {
            context.State.Dto = await DownloadDtoAsync(context.State.Key, context.CancellationToken);
            // Set only after the DTO is stored, so a null DTO still counts as downloaded and is
            // not fetched again.
            context.State.DownloadComplete = true;
        }

        protected override void AddUpdateScopes(ILogScope scope, ChangeProcessorContext context)
        {
            AddUpdateScopes(
                scope,
                context.State.Key,
                context.State.Dto,
                context.Change.Details.ExpiryDate);
        }

        /// <summary>
        /// Hook for adding update details to the log scope; it is empty by default.
        /// </summary>
        protected virtual void AddUpdateScopes(ILogScope scope, TKey key, TDto? dto, DateTimeOffset? expiryDate)
        {
        }

        protected override Task UpdateAsync(ChangeProcessorContext context)
        {
            return UpdateModelAsync(context.State.Key, context.State.Dto, context.Change.Details.ExpiryDate, context.CancellationToken);
        }

        protected override Task FinalizeUpdateAsync(ChangeProcessorContext context)
        {
            return FinalizeUpdateAsync(context.State.Key, context.CancellationToken);
        }

        protected override Task DeleteAsync(ChangeProcessorContext context)
        {
            return DeleteModelAsync(context.State.Key, context.CancellationToken);
        }

        protected override Task FinalizeDeleteAsync(ChangeProcessorContext context)
        {
            return FinalizeDeleteAsync(context.State.Key, context.CancellationToken);
        }
        #endregion

        #region Protected Methods
        protected virtual string? ConvertKeyToId(TKey key)
        {
            // The default Id is the key's text: key 42 gives "42", and a null key gives a null Id.
            return key?.ToString();
        }

        /// <summary>
        /// Runs after an update and does nothing by default; FinalizeDeleteAsync does the same
        /// after a delete.
        /// </summary>
        protected virtual Task FinalizeUpdateAsync(TKey key, CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }

        protected virtual Task FinalizeDeleteAsync(TKey key, CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }
        #endregion
    }
}
