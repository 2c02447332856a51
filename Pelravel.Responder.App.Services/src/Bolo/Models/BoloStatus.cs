/*
 * Lifecycle status of an alert, also used as a filter criterion.
 */
namespace Pelravel.Responder.App.Services.Bolo.Models
{
    public enum BoloStatus
    {
        Active,
        Closed,
        Canceled,
        Scheduled
    }
}
