/*
 * A named contact on a hazard record, with optional insert and update times.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Hazards
{
    public interface ICadContact
    {
        string ContactName { get; }
        DateTimeOffset? InsertedTimestamp { get; }
        DateTimeOffset? UpdatedTimestamp { get; }
    }
}
