/*
 * Processors state which resource types they accept and handle a batch of changes asynchronously
 * under one cancellation token.
 */
using Pelravel.Responder.Core.Distribution.Change;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Distribution.Processor
{
    public interface IDistributionChangeProcessor
    {
        IEnumerable<ResourceType> SupportedTypes { get; }

        Task ProcessChangesAsync(IEnumerable<IDistributionChange> changes, CancellationToken cancellationToken);
    }
}
