/*
 * Runs a batch of inactive distribution items: each item is asked to activate concurrently, the
 * changes of the items that activate are grouped by resource type and handed to the processor
 * registered for that type, and each activated change is then recorded complete on its item
 * whether processing succeeded or not. The processor table is built once in the constructor and
 * only read afterwards. Failures are stamped onto the changes themselves and rethrown, either as
 * the processing exception or as an AggregateException listing the failed change indexes.
 */
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Internal.Models.Change;
using Pelravel.Responder.Core.Distribution.Internal.Models.Item;
using Pelravel.Responder.Core.Distribution.Logging;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Distribution.Internal.Services.Changes
{
    public class DistributionBatchRunner : IDistributionBatchRunner
    {
        private readonly ILogger<DistributionBatchRunner> _logger;
        /// <summary>
        /// Maps each supported resource type to its processor; if two processors list the same
        /// type, the one enumerated later overwrites the earlier entry.
        /// </summary>
        private readonly Dictionary<ResourceType, IDistributionChangeProcessor> _processors = new();

        public DistributionBatchRunner(IEnumerable<IDistributionChangeProcessor> processors,
                                      ILogger<DistributionBatchRunner> logger)
        {
            _logger = logger;

            //Dictionary to fast lookup
            foreach (var processor in processors)
            {
                foreach (var type in processor.SupportedTypes)
                    _processors[type] = processor;
            }
        }

        /// <summary>
        /// Activation must finish before processing because only changes whose item activated are
        /// passed on; an item whose activation returns false is left out of this batch entirely.
        /// </summary>
        public async Task ProcessInactiveItemsAsync(IReadOnlyCollection<IDistributionItem> inactiveItems, CancellationToken cancellationToken)
        {
            var activated = await ActivateInactiveItemsAsync(inactiveItems);
            await ProcessAndCompleteChangesAsync(activated, cancellationToken);
        }

        private async Task<IReadOnlyCollection<DistributionChange>> ActivateInactiveItemsAsync(
            IReadOnlyCollection<IDistributionItem> inactivePending)
        {
            // A concurrent queue because the activation lambdas can enqueue from different
            // threads; the queue itself is returned as the read-only collection, so its order
            // follows activation completion rather than input order.
            var changes = new ConcurrentQueue<DistributionChange>();

            await Task.WhenAll(inactivePending.Select(async pending =>
            {
                if (await pending.TryActivateAsync())
                {
                    changes.Enqueue(pending.Change);
                }
            }));

            return changes;
        }

        private async Task ProcessAndCompleteChangesAsync(IReadOnlyCollection<DistributionChange> changes, CancellationToken cancellationToken)
        {
            using (_logger.NewScope(s => s.DistributionChanges(changes)))
            {
                _logger.LogStartOperation("Processing activated distribution changes");

                try
                {
                    try
                    {
                        // Innermost layer: if processing throws as a whole, that one exception is
                        // set on every change in the batch and each is marked retryable before
                        // rethrowing, including changes of other types whose processor finished.
                        try
                        {
                            await ProcessChangesAsync(changes, cancellationToken);
                        }
                        catch (Exception ex)
                        {
                            foreach (var change in changes)
                            {
                                change.Exception = ex;
                                change.Retryable = true;
                            }

                            throw;
                        }

                        // Reached only when processing returned normally; changes that processors
                        // left in a failed state are turned into one AggregateException here.
                        AggregateExceptions(changes);
                    }
                    finally
                    {
                        // Runs whether processing succeeded, threw or produced failed changes, so
                        // each item is told its change finished along with any Exception and
                        // Retryable values set above; if recording itself throws, that exception
                        // replaces the one already in flight.
                        await RecordChangesCompleteAsync(changes);
                    }

                    _logger.LogEndOperationSuccess("Processed activated distribution changes.");
                }
                catch (Exception ex)
                {
                    _logger.LogEndOperationFailure(ex, "Some distribution changes failed to process");
                    throw;
                }
            }
        }

        /// <summary>
        /// Throws only when at least one change reports IsFailed; for example, failed changes with
        /// indexes 4 and 9 give the message "Failed processing distribution changes 4, 9" with
        /// their two exceptions as inner exceptions.
        /// </summary>
        private void AggregateExceptions(IReadOnlyCollection<DistributionChange> changes)
        {
            var failed = changes.Where(change => change.IsFailed).ToList();
            if (failed.Any())
            {
                string indexes = string.Join(", ", failed.Select(change => change.Index));
                var exceptions = failed.Select(change => change.Exception!);
                throw new AggregateException("Failed processing distribution changes " + indexes, exceptions);
            }
        }

        /// <summary>
        /// Grouping on the nullable type lets each type's processor run concurrently with the
        /// others; changes with no type form one group keyed null.
        /// </summary>
        private Task ProcessChangesAsync(IEnumerable<DistributionChange> changes, CancellationToken cancellationToken)
            => Task.WhenAll(changes.GroupBy(change => change.Details.Type)
                                   .Select(x => ProcessChangesAsync(x, cancellationToken)));

        private async Task ProcessChangesAsync(IGrouping<ResourceType?, DistributionChange> group, CancellationToken cancellationToken)
        {
            // A null key and a type with no registered processor both fall through to error
            // logging; nothing here sets Exception on those changes, so they do not by themselves
            // raise the aggregate exception.
            var processor = group.Key.HasValue ? _processors.GetValueOrDefault(group.Key.Value) : null;
            if (processor != null)
                await processor.ProcessChangesAsync(group, cancellationToken);
            else
                RecordNoProcessorForChanges(group);
        }

        private Task RecordChangesCompleteAsync(IEnumerable<DistributionChange> changes)
            => Task.WhenAll(changes.Select(RecordChangeCompleteAsync));

        /// <summary>
        /// Each completion is recorded inside a log scope for its change, and all records run
        /// concurrently through Task.WhenAll.
        /// </summary>
        private async Task RecordChangeCompleteAsync(DistributionChange change)
        {
            using (_logger.NewScope(s => s.DistributionChange(change)))
            {
                await change.Item.RecordChangeCompleteAsync(change);
            }
        }

        private void RecordNoProcessorForChanges(IEnumerable<DistributionChange> changes) => changes.ForEach(RecordNoProcessorForChange);

        private void RecordNoProcessorForChange(DistributionChange change)
        {
            using (_logger.NewScope(s => s.DistributionChange(change)))
            {
                // The raw TypeString is logged because the typed key used for lookup may be null.
                string? resourceType = change.Item.Change.Details.TypeString;
                _logger.LogError("No distribution processor found for change, Index={Index}, ResourceType={ResourceType}",
                                 change.Index,
                                 resourceType);
            }
        }
    }
}
