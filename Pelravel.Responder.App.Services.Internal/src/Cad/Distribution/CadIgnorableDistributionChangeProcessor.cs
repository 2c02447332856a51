/*
 * Claims CAD session-contents change notices and deliberately does nothing with them.
 */
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Internal.Cad.Distribution
{
    public class CadIgnorableDistributionChangeProcessor : IDistributionChangeProcessor
    {
        public IEnumerable<ResourceType> SupportedTypes
            => [ResourceType.CadSessionContents];

        public Task ProcessChangesAsync(IEnumerable<IDistributionChange> changes, CancellationToken cancellationToken)
        {
            // Completes at once. The changes are never enumerated.
            return Task.CompletedTask;
        }
    }
}
