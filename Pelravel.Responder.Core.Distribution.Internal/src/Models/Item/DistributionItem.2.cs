/*
 * Tracks one pending distribution change through its processing: a change with a higher index
 * replaces and cancels the current one, a new change is written to the repository once and then
 * waits as inactive, and a completion report either removes it, drops it while keeping it stored,
 * or puts it back to inactive for a retry. Public operations run through a one-slot item
 * semaphore, so only one of these transitions runs at a time. The factory passes in the
 * repository, the logger and the callback that removes the item from the collection that owns it.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Internal.Models.Change;
using Pelravel.Responder.Core.Distribution.Internal.Repositories;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Distribution.Internal.Models.Item;

public class DistributionItem : IDistributionItem
{
    private readonly ILogger _logger;
    private readonly IDistributionChangesRepository _repository;
    private readonly Action _removeFromCollectionAction;

    /// <summary>
    /// Guards only single reads and writes of status and change; whole transitions are ordered by
    /// _itemSemaphore instead.
    /// </summary>
    private readonly object _updateLock = new();
    private readonly SemaphoreSlim _itemSemaphore = new(1, 1);
    /// <summary>
    /// Passed to every DistributionChange this item creates, so a replacement shares one semaphore
    /// with the change it supersedes.
    /// </summary>
    private readonly SemaphoreSlim _changeSemaphore = new(1, 1);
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

        // Starting as New is what makes SaveNewChangeAsync persist this change.
        Status = ProcessingStatus.New;
        _change = CreateChange(details);
    }

    private DistributionChange CreateChange(ChangeDetails details)
        => new(this, details, _changeSemaphore);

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
        => _itemSemaphore.RunAsync(() => TryUpdateChangeUnsafe(details));

    private bool TryUpdateChangeUnsafe(ChangeDetails details)
    {
        // A removed item refuses updates, so the update does not reach this item.
        if (Status == ProcessingStatus.Removed)
        {
            return false;
        }

        // An equal or older index leaves the current change untouched but still returns true.
        if (IsNewer(details))
        {
            _logger.LogInformation("Cancelling processing of distribution {OldIndex}, superseded by {NewIndex}", Change.Details.Index, details.Index);
            Change.Cancel();
            Change = CreateChange(details);
            // Resetting to New means the replacement must be saved and activated again before it
            // is processed.
            Status = ProcessingStatus.New;
        }
        return true; 
    }

    private bool IsCurrent(ChangeDetails details) 
        => Change.Details.Index == details.Index;

    /// <summary>
    /// Case-insensitive invariant-culture string comparison, e.g. "0010" is newer than "0009".
    /// </summary>
    private bool IsNewer(ChangeDetails change)
        => string.Compare(change.Index, Change.Details.Index, StringComparison.InvariantCultureIgnoreCase) > 0;

    public Task SaveNewChangeAsync()
        => _itemSemaphore.RunAsync(SaveNewChangeUnsafeAsync);

    private async Task SaveNewChangeUnsafeAsync()
    {
        if (Status == ProcessingStatus.New)
        {
            // Only a New change is stored; Inactive makes it eligible for TryActivateAsync.
            Status = ProcessingStatus.Inactive;
            await _repository.PutAsync(Change.Details);
        }
    }

    public Task<bool> TryActivateAsync()
        => _itemSemaphore.RunAsync(TryActivateUnsafe);

    private bool TryActivateUnsafe()
    {
        // Activation succeeds once per inactive period, so a change already processing or being
        // removed is not started twice.
        if (Status == ProcessingStatus.Inactive)
        {
            Status = ProcessingStatus.Processing;
            _logger.LogDebug("Activated change {changeIndex}", Change?.Details?.Index);
            return true;
        }

        _logger.LogDebug("Did not activate change {changeIndex}", Change?.Details?.Index);
        return false;
    }

    public Task RecordChangeCompleteAsync(DistributionChange change)
        => _itemSemaphore.RunAsync(() => RecordChangeCompleteUnsafeAsync(change));

    private async Task RecordChangeCompleteUnsafeAsync(DistributionChange change)
    {
        // A report from a superseded change, or one that arrives when the item is not processing,
        // is only logged.
        if (IsCurrent(change.Details) && Status == ProcessingStatus.Processing)
        {
            if (change.IsUnknownType)
            {
                // Unknown change types leave the collection but stay in the repository.
                await RemovePendingChangeUnsafeAsync(keepStored: true);
            }
            else if (change.Exception == null)
            {
                await RemovePendingChangeUnsafeAsync();
            }
            else if (change.Retryable)
            {
                // Clearing the error flags lets this same change object be activated and processed
                // again.
                change.Exception = null;
                change.Retryable = false;
                Status = ProcessingStatus.Inactive;

                _logger.LogInformation("Pending change {changeIndex} failed processing, setting inactive.", change.Index);
            }
            else
            {
                _logger.LogInformation("Pending change {changeIndex} failed processing, unrecoverable.", change.Index);
                await RemovePendingChangeUnsafeAsync();
            }
        }
        else
        {
            _logger.LogInformation("Ignoring obsolete completed distribution change - completed: {completedChangeIndex}, current: {currentChangeIndex}, status: {processingStatus}",
                change.Index, Change.Index, _status);
        }
    }

    private async Task RemovePendingChangeUnsafeAsync(bool keepStored = false)
    {
        _logger.LogInformation("Removing change {changeIndex} - keeping stored {keepStored}.", Change.Details.Index, keepStored);
        // Removed is set only after the repository removal and the collection callback have both
        // run.
        Status = ProcessingStatus.Removing;

        if (!keepStored)
        {
            await _repository.RemoveAsync(Change.Details);
        }

        _removeFromCollectionAction.Invoke();
        Status = ProcessingStatus.Removed;
    }
}

public class DistributionItemFactory(
    ILogger<DistributionItem> _pendingChangeLogger,
    IDistributionChangesRepository _changeRepository
) : IDistributionItemFactory
{
    public IDistributionItem CreateDistributionItem(ChangeDetails details, Action deleteFromCollectionAction)
        => new DistributionItem(_changeRepository, details, _pendingChangeLogger, deleteFromCollectionAction);
}
