/*
 * Combines change notification and subscription for CAD objects that hold a summary and details.
 * Flags show which of the two have arrived, and a task waits until either one is available.
 */
namespace Pelravel.Responder.App.Services.Cad.Models
{
    public interface ICadSummarisedEntity : ICadEntity, ICadSubscribable
    {
        bool SummaryAvailable { get; }
        bool DetailsAvailable { get; }

        // To await summary or details, you must have called Subscribe().
        Task AwaitSummaryOrDetailsAsync();

        // To await summary or details, you must have called Subscribe().
        Task AwaitSummaryOrDetailsAsync(CancellationToken cancellationToken);
    }
}
