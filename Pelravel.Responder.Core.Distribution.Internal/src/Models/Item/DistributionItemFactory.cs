/*
 * Builds DistributionItem instances that share one changes repository and one logger. Each item
 * gets the callback that takes it out of its pending collection.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Internal.Repositories;
using System;

namespace Pelravel.Responder.Core.Distribution.Internal.Models.Item
{
    public class DistributionItemFactory
        : IDistributionItemFactory
    {
        private readonly ILogger<DistributionItem> _pendingChangeLogger;
        private readonly IDistributionChangesRepository _changeRepository;

        public DistributionItemFactory(
            ILogger<DistributionItem> pendingChangeLogger,
            IDistributionChangesRepository changeRepository)
        {
            _pendingChangeLogger = pendingChangeLogger;
            _changeRepository = changeRepository;
        }

        /// <summary>
        /// The callback is passed through unchanged; the item calls it only when it removes its
        /// change.
        /// </summary>
        public IDistributionItem CreateDistributionItem(ChangeDetails details, Action deleteFromCollectionAction)
            => new DistributionItem(
                _changeRepository,
                details,
                _pendingChangeLogger,
                deleteFromCollectionAction);
    }
}
