/*
 * Subscribable CAD entity with summary and detail availability flags, and awaitable methods, with
 * or without cancellation, for summary or details data.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Cad.Services.Models;

public interface ICadSummarisedEntity : ICadEntity, ICadSubscribable
{
    bool SummaryAvailable { get; }
    bool DetailsAvailable { get; }

    Task AwaitSummaryOrDetailsAsync();
    Task AwaitSummaryOrDetailsAsync(CancellationToken cancellationToken);
}
