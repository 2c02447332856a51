/*
 * Keyed download processor whose download also receives an eTag for the resource. The key-only
 * DownloadDtoAsync is overridden as a two-step call: GetCurrentETag reads the tag for the key,
 * then the key-and-tag overload does the fetch. Key handling, state, update and delete are all
 * inherited unchanged.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Distribution.Processor
{
    public abstract class BaseKeyedETaggedDownloadDistributionChangeProcessor<TKey, TDto> : BaseKeyedDownloadDistributionChangeProcessor<TKey, TDto>
    {
        #region Protected Methods
        protected abstract Task<TDto?> DownloadDtoAsync(TKey key, string eTag, CancellationToken cancellationToken);

        /// <summary>
        /// Called once for each download, just before it, so the tag reflects the key's state at
        /// that moment; it must not return null.
        /// </summary>
        protected abstract string GetCurrentETag(TKey key);
        #endregion

        #region Constructors
        public BaseKeyedETaggedDownloadDistributionChangeProcessor(ILogger logger, ResourceType resourceType, ItemType itemType)
            : base(logger, resourceType, itemType)
        {
        }
        #endregion

        #region BaseKeyedDownloadDistributionChangeProcessor Methods
        protected override Task<TDto?> DownloadDtoAsync(TKey key, CancellationToken cancellationToken)
        {
            // Read here rather than when the state is populated, so a tag that changes between the
            // two steps is still current.
            var eTag = GetCurrentETag(key);

            return DownloadDtoAsync(key, eTag, cancellationToken);
        }
        #endregion
    }
}
