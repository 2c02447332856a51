/*
 * Tracks the current change for one Url and moves it through the statuses New, Inactive,
 * Processing, Removing and Removed. Updates, saves, activation and completion all run through one
 * item semaphore, so only one of them changes the item at a time. A newer change replaces the
 * current one and cancels it; stored copies go through the changes repository. The removal
 * callback takes the item out of the pending collection before it is marked Removed.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Internal.Models.Change;
using Pelravel.Responder.Core.Distribution.Internal.Repositories;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Distribution.Internal.Models.Item
{
    public class DistributionItem : IDistributionItem
    {
        /// <summary>
        /// Guards reads and writes of Change and Status, so other threads can read them safely
        /// while an operation is running.
        /// </summary>
        private readonly object _updateLock = new object();
        /// <summary>
        /// Serializes the async operations of this item; every method ending in Unsafe relies on
        /// running inside it.
        /// </summary>
        private readonly SemaphoreSlim _itemSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Every DistributionChange this item creates gets this same semaphore, including the ones
        /// that replace earlier changes.
        /// </summary>
        private readonly SemaphoreSlim _changeSemaphore = new SemaphoreSlim(1, 1);

        private readonly ILogger _logger;
        private readonly IDistributionChangesRepository _repository;
        private readonly Action _removeFromCollectionAction;

        private ProcessingStatus _status;
        private DistributionChange _change;

        public DistributionItem(
            IDistributionChangesRepository repository,
            ChangeDetails details,
            ILogger logger,
            Action removeFromCollectionAction)
        {
            _repository = repository;
            _logger = logger;
            _removeFromCollectionAction = removeFromCollectionAction;

            Status = ProcessingStatus.New;
            _change = CreateChange(details);
        }

        private DistributionChange CreateChange(ChangeDetails details)
            => new DistributionChange(this, details, _changeSemaphore);

        public DistributionChange Change
        {
            get { lock (_updateLock) { return _change; } }
            private set { lock (_updateLock) { _change = value; } }
        }


        public ProcessingStatus Status
        {
            get { lock (_updateLock) { return _status; } }
            set { lock (_updateLock) { _status = value; } }
        }

        public Task<bool> TryUpdateChangeAsync(ChangeDetails details)
            => _itemSemaphore.RunAsync(()
                => TryUpdateChangeUnsafe(details));

        /// <summary>
        /// Returns false only once the item is Removed, which tells the caller to fetch a new item.
        /// A change with an equal or older index is ignored but still returns true.
        /// </summary>
        private bool TryUpdateChangeUnsafe(ChangeDetails details)
        {
            if (Status == ProcessingStatus.Removed)
            {
                return false;
            }

            if (IsNewer(details))
            {
                _logger.LogInformation(
                    "Cancelling processing of distribution {OldIndex}, superseded by {NewIndex}",
                    Change.Details.Index,
                    details.Index);

                // The old change is cancelled before it is replaced. If it later reports
                // completion, IsCurrent fails and the report is ignored.
                Change.Cancel();
                Change = CreateChange(details);
                // Going back to New lets SaveNewChangeAsync persist the replacement and mark it
                // Inactive. This holds even if the old change was Processing at the time.
                Status = ProcessingStatus.New;
            }

            return true;
        }

        private bool IsCurrent(ChangeDetails details)
            => Change.Details.Index == details.Index;

        /// <summary>
        /// Indexes are compared as text, ignoring case. A new index "B2" against the current "a9"
        /// gives a positive result, so it counts as newer.
        /// </summary>
        private bool IsNewer(ChangeDetails change)
            => string.Compare(change.Index, Change.Details.Index, StringComparison.InvariantCultureIgnoreCase) > 0;

        public Task SaveNewChangeAsync()
            => _itemSemaphore.RunAsync(SaveNewChangeUnsafeAsync);

        /// <summary>
        /// Only a New item is saved. A call after an ignored older update, or on an already
        /// Inactive item, does nothing.
        /// </summary>
        private async Task SaveNewChangeUnsafeAsync()
        {
            if (Status == ProcessingStatus.New)
            {
                Status = ProcessingStatus.Inactive;
                await SaveChangeUnsafeAsync();
            }
        }

        private async Task SaveChangeUnsafeAsync()
        {
            await _repository.PutAsync(Change.Details);
        }

        public Task<bool> TryActivateAsync()
            => _itemSemaphore.RunAsync(TryActivateUnsafe);

        /// <summary>
        /// Only Inactive items can be activated, so two batch runs cannot both claim the same item.
        /// </summary>
        private bool TryActivateUnsafe()
        {
            if (Status == ProcessingStatus.Inactive)
            {
                Status = ProcessingStatus.Processing;

                _logger.LogDebug(
                    "Activated change {changeIndex}",
                    Change?.Details?.Index);

                return true;
            }

            _logger.LogDebug(
                "Did not activate change {changeIndex}",
                Change?.Details?.Index);
            
            return false;
        }

        public Task RecordChangeCompleteAsync(DistributionChange change)
            => _itemSemaphore.RunAsync(()
                => RecordChangeCompleteUnsafeAsync(change));

        /// <summary>
        /// A completion counts only for the current change while the item is Processing. A
        /// superseded change or a repeated report falls through to the log branch.
        /// </summary>
        private async Task RecordChangeCompleteUnsafeAsync(DistributionChange change)
        {
            if (IsCurrent(change.Details) && Status == ProcessingStatus.Processing)
            {
                // A change of unknown type leaves memory but keeps its stored copy, so it comes
                // back after the next load.
                if (change.IsUnknownType)
                {
                    await RemovePendingChangeUnsafeAsync(true);
                }
                else if (change.Exception == null)
                {
                    await RemovePendingChangeUnsafeAsync();
                }
                else if (change.Retryable)
                {
                    // The error state is cleared so the same change object can be run again on the
                    // next retry.
                    change.Exception = null;
                    change.Retryable = false;

                    // FailureCount is persisted along with the change; a count above zero is what
                    // HasErrorsAwaitingRetry reports.
                    change.Details.FailureCount++;
                    await SaveChangeUnsafeAsync();

                    // Setting Inactive again puts the change back among the items the retrier
                    // picks up.
                    Status = ProcessingStatus.Inactive;

                    _logger.LogInformation(
                        "Pending change {changeIndex} failed processing, setting inactive.",
                        change.Index);
                }
                else
                {
                    _logger.LogInformation(
                        "Pending change {changeIndex} failed processing, unrecoverable.",
                        change.Index);

                    await RemovePendingChangeUnsafeAsync();
                }
            }
            else
            {
                _logger.LogInformation("Ignoring obsolete completed distribution change - completed: {completedChangeIndex}, current: {currentChangeIndex}, status: {processingStatus}",
                        change.Index,
                        Change.Index,
                        _status);
            }
        }

        private async Task RemovePendingChangeUnsafeAsync(bool keepStored = false)
        {
            _logger.LogInformation("Removing change {changeIndex} - keeping stored {keepStored}.", Change.Details.Index, keepStored);

            // Removing is set first; the semaphore is held throughout, so no update can observe
            // the state in between.
            Status = ProcessingStatus.Removing;

            if (!keepStored)
            {
                await _repository.RemoveAsync(Change.Details);
            }

            // The item leaves the collection before it is marked Removed. A waiting update that
            // then sees Removed gets a new item from GetOrCreateItem.
            _removeFromCollectionAction.Invoke();

            Status = ProcessingStatus.Removed;
        }
    }
}
