/*
 * Before changes are processed one by one, non-delete changes are downloaded in batches. Each
 * returned DTO is stored on the state of the context with the matching key, and every context in
 * the batch is marked as downloaded. Batches with fewer distinct keys than the minimum are
 * skipped, and a failed batch is only logged, leaving those contexts not downloaded.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using MoreLinq;

namespace Pelravel.Responder.Core.Distribution.Processor;

public abstract class BaseKeyedBatchedDownloadDistributionChangeProcessor<TKey, TDto>
    : BaseKeyedDownloadDistributionChangeProcessor<TKey, TDto>
{
    public const int DefaultMinBatchSize = 2;
    public const int DefaultMaxBatchSize = 20;

    private readonly int _minBatchDownloadSize;
    private readonly int _maxBatchDownloadSize;

    protected BaseKeyedBatchedDownloadDistributionChangeProcessor(ILogger logger, ResourceType resourceType,
        ItemType itemType, int maxBatchDownloadSize = DefaultMaxBatchSize, int minBatchDownloadSize = DefaultMinBatchSize)
        : base(logger, resourceType, itemType)
    {
        _minBatchDownloadSize = minBatchDownloadSize;
        _maxBatchDownloadSize = maxBatchDownloadSize;

        // The maximum must be at least 2 and the minimum at least 1.
        if (maxBatchDownloadSize < 2)
        {
            throw new ArgumentOutOfRangeException(nameof(maxBatchDownloadSize), maxBatchDownloadSize,
                "Max batch size must be >= 2");
        }

        if (minBatchDownloadSize < 1)
        {
            throw new ArgumentOutOfRangeException(nameof(minBatchDownloadSize), minBatchDownloadSize,
                "Min batch size must be >= 1");
        }
    }

    protected override Task PrepareAll(List<ChangeProcessorContext> contexts, CancellationToken cancellationToken)
    {
        // Example with 45 non-delete contexts and the default maximum of 20: batches of 20, 20 and
        // 5 are requested at once, subject to the download semaphore. With the default minimum of
        // 2, a leftover batch of one item is skipped.
        return Task.WhenAll(contexts.Where(c => !c.IsDelete).ToList().Batch(_maxBatchDownloadSize).Select(batch =>
            TryBatchDownload(batch, cancellationToken)));
    }

    private async Task TryBatchDownload(IEnumerable<ChangeProcessorContext> contexts, CancellationToken cancellationToken)
    {
        try
        {
            // ToDictionary throws on a duplicate key. The catch below then abandons the whole
            // batch.
            var contextDictionary = contexts.ToDictionary(context => context.State.Key);
            // The size check counts distinct keys.
            if (contextDictionary.Count >= _minBatchDownloadSize)
            {
                foreach (var dto in await ThrottleDownloadAsync(
                    _ => DownloadDtoBatchAsync(contextDictionary.Keys, cancellationToken),
                    cancellationToken))
                {
                    var key = ExtractKey(dto);
                    // A returned DTO whose key is not in the batch is ignored.
                    if (contextDictionary.TryGetValue(key, out var context))
                    {
                        context.State.Dto = dto;
                    }
                }

                // Contexts for which no DTO came back are still marked complete, and their Dto is
                // left as it was.
                foreach (var context in contextDictionary.Values)
                {
                    context.State.DownloadComplete = true;
                }
            }
        }
        catch (Exception exception)
        {
            // This catch covers building the dictionary, the download and ExtractKey.
            // DownloadComplete stays false for the whole batch.
            Logger.LogWarning(exception,
                "Batch download of {ItemType} items failed.  Individual item downloads will be attempted",
                ItemType);
        }
    }

    protected abstract Task<IEnumerable<TDto>> DownloadDtoBatchAsync(IReadOnlyCollection<TKey> keys,
        CancellationToken cancellationToken);

    protected abstract TKey ExtractKey(TDto dto);
}
