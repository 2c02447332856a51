/*
 * Registers for the CAD session-status resource type and accepts its changes without doing
 * anything.
 */
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Cad.Services.Internal.Distribution;

public class CadIgnorableDistributionChangeProcessor : IDistributionChangeProcessor
{
    public IEnumerable<ResourceType> SupportedTypes => [ResourceType.CadSessionStatus];

    /// <summary>
    /// Returns a completed task, so nothing is fetched, logged or applied for these changes.
    /// </summary>
    public Task ProcessChangesAsync(IEnumerable<IDistributionChange> changes, CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }
}
