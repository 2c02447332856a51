/*
 * Adds ETags to both download paths. A single download looks up the key's current ETag and passes
 * it on. A batch download converts each key to an ETagged key and calls the batch overload that
 * takes those keys.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Change;

namespace Pelravel.Responder.Core.Distribution.Processor;

public abstract class BaseKeyedBatchedETaggedDownloadDistributionChangeProcessor<TKey, TDto, TETaggedKey>
    : BaseKeyedBatchedDownloadDistributionChangeProcessor<TKey, TDto>
{
    public BaseKeyedBatchedETaggedDownloadDistributionChangeProcessor(ILogger logger, ResourceType resourceType,
        Pelravel.Responder.Infrastructure.Logging.Scope.ItemType itemType,
        int maxBatchDownloadSize = DefaultMaxBatchSize, int minBatchDownloadSize = DefaultMinBatchSize)
        : base(logger, resourceType, itemType, maxBatchDownloadSize, minBatchDownloadSize)
    {
    }

    protected override Task<TDto> DownloadDtoAsync(TKey key, CancellationToken cancellationToken)
    {
        var eTag = GetCurrentETag(key);

        return DownloadDtoAsync(key, eTag, cancellationToken);
    }

    protected override Task<IEnumerable<TDto>> DownloadDtoBatchAsync(IReadOnlyCollection<TKey> keys, CancellationToken cancellationToken)
    {
        // ToList runs ToETagged once per key and yields an IReadOnlyCollection of ETagged keys,
        // which selects the ETagged overload below.
        var eTaggedKeys = keys.Select(ToETagged).ToList();

        return DownloadDtoBatchAsync(eTaggedKeys, cancellationToken);
    }

    protected abstract TETaggedKey ToETagged(TKey key);

    protected abstract Task<IEnumerable<TDto>> DownloadDtoBatchAsync(IReadOnlyCollection<TETaggedKey> keys,
        CancellationToken cancellationToken);

    protected abstract Task<TDto> DownloadDtoAsync(TKey key, string eTag, CancellationToken cancellationToken);

    protected abstract string GetCurrentETag(TKey key);
}
