/*
 * Processes a batch of distribution changes for one resource type. Each change is wrapped in a
 * context that holds a cancellation token built from the change and the batch token, plus state,
 * an id and a concurrency strategy. An optional whole-batch preparation runs, and then every
 * context is processed concurrently. Two instance-wide semaphores cap how many changes run at once
 * and how many downloads run when subclasses route them through ThrottleDownloadAsync. Each change
 * takes the delete or update path, and each path runs prepare, execute and finalize hooks, with
 * execute held under the change's own semaphore. Failures are caught per change and recorded on it
 * with a retryable flag.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Logging;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Distribution.Processor;

public abstract class BaseDistributionChangeProcessor<TState> : IDistributionChangeProcessor
{
    /// <summary>
    /// Upper bound on changes processed at once by one processor instance; the download limit below
    /// is separate and much smaller.
    /// </summary>
    public const int DefaultMaxConcurrentChanges = 200;
    public const int DefaultMaxConcurrentDownloads = 10;

    private readonly ILogger _logger;
    private readonly ResourceType _resourceType;
    private readonly ItemType _itemType;
    /// <summary>
    /// The semaphores are instance fields, so their limits also apply across overlapping
    /// ProcessChangesAsync calls on the same instance.
    /// </summary>
    private readonly SemaphoreSlim _changesThrottlingSemaphore;
    private readonly SemaphoreSlim _downloadsThrottlingSemaphore;

    protected abstract Task UpdateAsync(ChangeProcessorContext context);

    protected abstract Task DeleteAsync(ChangeProcessorContext context);

    public BaseDistributionChangeProcessor(ILogger logger, ResourceType resourceType, ItemType itemType,
        int maxConcurrentChanges = DefaultMaxConcurrentChanges,
        int maxConcurrentDownloads = DefaultMaxConcurrentDownloads)
    {
        _logger = logger;
        _resourceType = resourceType;
        _itemType = itemType;
        // Initial and maximum counts are equal, so at most maxConcurrentChanges operations pass at
        // once; SemaphoreSlim rejects a maximum of zero or less with ArgumentOutOfRangeException.
        _changesThrottlingSemaphore = new SemaphoreSlim(maxConcurrentChanges, maxConcurrentChanges);
        _downloadsThrottlingSemaphore = new SemaphoreSlim(maxConcurrentDownloads, maxConcurrentDownloads);
    }

    public IEnumerable<ResourceType> SupportedTypes => [_resourceType];

    protected ILogger Logger => _logger;

    protected ResourceType ResourceType => _resourceType;

    protected ItemType ItemType => _itemType;

    public Task ProcessChangesAsync(IEnumerable<IDistributionChange> changes, CancellationToken cancellationToken)
    {
        // ToList builds each context once. Otherwise each enumeration would rerun CreateContext,
        // and the contexts processed would not be the ones PrepareAll filled in.
        var contexts = changes.Select(change => CreateContext(change, cancellationToken)).ToList();

        return ProcessContextsAsync(contexts, cancellationToken);
    }

    private ChangeProcessorContext CreateContext(IDistributionChange change, CancellationToken batchCancellationToken)
    {
        // A cancellation is later logged as superseded only when the change itself reports
        // IsCancelled.
        var linkedToken = change.GetLinkedCancellationToken(batchCancellationToken);

        var context = new ChangeProcessorContext
        {
            Change = change,
            CancellationToken = linkedToken
        };

        // Populate only after Change is set, because the default PopulateId reads Details through
        // Change.
        PopulateContext(context);

        return context;
    }

    /// <summary>
    /// State is populated before id and concurrency, so overrides of the later hooks may read
    /// State.
    /// </summary>
    protected virtual void PopulateContext(ChangeProcessorContext context)
    {
        PopulateState(context);
        PopulateId(context);
        PopulateConcurrency(context);
    }

    protected virtual void PopulateState(ChangeProcessorContext context)
    {
        // The default leaves State as null for reference types.
        context.State = default!;
    }

    protected virtual void PopulateId(ChangeProcessorContext context)
    {
        // The id defaults to the change's Index.
        context.Id = context.Details.Index;
    }

    protected virtual void PopulateConcurrency(ChangeProcessorContext context)
    {
        // IncludePrepareInSynchronised is false here, so prepare runs outside the per-change
        // semaphore.
        context.Concurrency = new StandardChangeConcurrency();
    }

    private async Task ProcessContextsAsync(List<ChangeProcessorContext> contexts, CancellationToken cancellationToken)
    {
        // PrepareAll finishes before any change is processed, which lets subclasses fill many
        // states in one pass.
        await PrepareAll(contexts, cancellationToken);

        // All contexts are started together; the change semaphore limits how many actually run.
        await Task.WhenAll(contexts.Select(ProcessContextAsync));
    }

    protected virtual Task PrepareAll(List<ChangeProcessorContext> contexts, CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    private Task ProcessContextAsync(ChangeProcessorContext context)
    {
        return ThrottleChangeProcessingAsync(ProcessContextUnThrottledAsync, context);
    }

    protected Task ThrottleChangeProcessingAsync(
        Func<ChangeProcessorContext, Task> operation,
        ChangeProcessorContext context)
    {
        // No token is passed, so a cancelled change still waits for a slot. Its cancellation is
        // then seen inside the operation, where it is logged and recorded.
        return _changesThrottlingSemaphore.RunAsync(() => operation(context), default);
    }

    protected Task ThrottleDownloadAsync(
        Func<ChangeProcessorContext, Task> operation,
        ChangeProcessorContext context)
    {
        // Waiting for a download slot stops when the change's token is cancelled.
        return _downloadsThrottlingSemaphore.RunAsync(() => operation(context), context.CancellationToken);
    }

    protected Task<T> ThrottleDownloadAsync<T>(
        Func<CancellationToken, Task<T>> operation,
        CancellationToken token)
    {
        // Overload that is not tied to one context, for work such as batch downloads that span
        // many changes.
        return _downloadsThrottlingSemaphore.RunAsync(() => operation(token), token);
    }

    private async Task ProcessContextUnThrottledAsync(ChangeProcessorContext context)
    {
        var changeDetails = context.Details;
        var itemId = context.Id;

        // The scope wraps every log written while this change is processed and is disposed when
        // the method returns.
        using var logScope = _logger.NewScope(s =>
        {
            AddChangeScopes(s.Item(_itemType, itemId).DistributionChange(changeDetails), changeDetails);
        }, true);

        try
        {
            _logger.LogStartOperation("Processing distribution change {distributionChangeOperation} {distributionChangeType} {itemId}",
                changeDetails.Operation, changeDetails.Type, itemId);

            // Checked before any work, so a change cancelled while queued for a slot is skipped.
            context.CancellationToken.ThrowIfCancellationRequested();

            await ProcessDeleteOrUpdateAsync(context);

            _logger.LogEndOperationSuccess("Successfully processed distribution change {distributionChangeOperation} {distributionChangeType} {itemId}",
                changeDetails.Operation, changeDetails.Type, itemId);
        }
        catch (OperationCanceledException exception) when (context.Change.IsCancelled)
        {
            _logger.LogEndOperationFailure(exception, "Aborted processing superseded distribution change {distributionChangeOperation} {distributionChangeType} {itemId}",
                    changeDetails.Operation, changeDetails.Type, itemId);
        }
        catch (Exception exception)
        {
            _logger.LogEndOperationFailure(exception, "Error processing distribution change {distributionChangeOperation} {distributionChangeType} {itemId}",
                changeDetails.Operation, changeDetails.Type, itemId);

            // A DistributionProcessingException supplies its own flag. An ApiException is
            // retryable only if its status code is, and any other exception is retryable. For
            // example, an OperationCanceledException from the batch token gives true.
            context.Change.Retryable = exception is DistributionProcessingException processingException
                ? processingException.Retryable
                : exception is not ApiException ex || ex.StatusCode.IsRetryable();
            // The method still completes normally, so one failed change does not fault the
            // Task.WhenAll over the batch.
            context.Change.Exception = exception;
        }
    }

    protected virtual void AddChangeScopes(ILogScope scope, ChangeDetails changeDetails)
    {
    }

    protected virtual Task ProcessDeleteOrUpdateAsync(ChangeProcessorContext context)
    {
        return context.IsDelete ? ProcessDeleteAsync(context) : ProcessUpdateAsync(context);
    }

    protected virtual Task ProcessUpdateAsync(ChangeProcessorContext context)
    {
        return PrepareAndExecuteAsync(
            context,
            PrepareUpdateAsync,
            AddUpdateScopes,
            UpdateAsync,
            FinalizeUpdateAsync);
    }

    protected virtual Task PrepareUpdateAsync(ChangeProcessorContext context)
    {
        return Task.CompletedTask;
    }

    protected virtual void AddUpdateScopes(ILogScope scope, ChangeProcessorContext context)
    {
    }

    protected virtual Task FinalizeUpdateAsync(ChangeProcessorContext context)
    {
        return Task.CompletedTask;
    }

    protected virtual Task ProcessDeleteAsync(ChangeProcessorContext context)
    {
        return PrepareAndExecuteAsync(
            context,
            PrepareDeleteAsync,
            AddDeleteScopes,
            DeleteAsync,
            FinalizeDeleteAsync);
    }

    protected virtual Task PrepareDeleteAsync(ChangeProcessorContext context)
    {
        return Task.CompletedTask;
    }

    protected virtual void AddDeleteScopes(ILogScope scope, ChangeProcessorContext context)
    {
    }

    protected virtual Task FinalizeDeleteAsync(ChangeProcessorContext context)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// This overload opens the extra log scope around execute only; prepare and finalize run
    /// outside it.
    /// </summary>
    protected virtual Task PrepareAndExecuteAsync(
        ChangeProcessorContext context,
        Func<ChangeProcessorContext, Task> prepare,
        Action<ILogScope, ChangeProcessorContext> addExecuteScopes,
        Func<ChangeProcessorContext, Task> execute,
        Func<ChangeProcessorContext, Task> finalize)
    {
        return PrepareAndExecuteAsync(context, prepare, async c =>
        {
            using var logScope = _logger.NewScope(s =>
            {
                addExecuteScopes(s, c);
            }, true);

            await execute(c);
        }, finalize);
    }

    protected virtual async Task PrepareAndExecuteAsync(
        ChangeProcessorContext context,
        Func<ChangeProcessorContext, Task> prepare,
        Func<ChangeProcessorContext, Task> execute,
        Func<ChangeProcessorContext, Task> finalize)
    {
        // When the flag is set, prepare and execute run together under the change semaphore.
        // Otherwise only execute holds it.
        if (context.Concurrency.IncludePrepareInSynchronised)
        {
            await context.Concurrency.RunSynchronisedAsync(async c =>
            {
                await prepare(c);
                await execute(c);
            }, context);
        }
        else
        {
            await prepare(context);

            await context.Concurrency.RunSynchronisedAsync(execute, context);
        }

        // Finalize runs after the semaphore is released and is skipped if prepare or execute
        // throws.
        await finalize(context);
    }

    /// <summary>
    /// Mutable per-change data shared by the population hooks, PrepareAll and the processing steps.
    /// </summary>
    protected class ChangeProcessorContext
    {
        public string Id { get; set; } = default!;

        public TState State { get; set; } = default!;

        public CancellationToken CancellationToken { get; set; } = default!;

        public IDistributionChange Change { get; set; } = default!;

        public IChangeConcurrency Concurrency { get; set; } = default!;

        public bool IsDelete => Details.IsDelete();

        public ChangeDetails Details => Change.Details;
    }

    protected interface IChangeConcurrency
    {
        bool IncludePrepareInSynchronised { get; }
        Task RunSynchronisedAsync(
            Func<ChangeProcessorContext, Task> action,
            ChangeProcessorContext context);
    }

    protected class StandardChangeConcurrency : IChangeConcurrency
    {
        public bool IncludePrepareInSynchronised { get; set; }

        public virtual Task RunSynchronisedAsync(
            Func<ChangeProcessorContext, Task> action,
            ChangeProcessorContext context)
        {
            // The semaphore belongs to the change, and waiting for it stops when the context's
            // token is cancelled.
            return context.Change.ChangeSemaphore.RunAsync(() => action(context), context.CancellationToken);
        }
    }
}
