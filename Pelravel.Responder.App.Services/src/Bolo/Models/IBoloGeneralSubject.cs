/*
 * The general subject of an alert, with an optional title and description.
 */
namespace Pelravel.Responder.App.Services.Bolo.Models
{
    /// <remarks>
    /// One per BOL.
    /// </remarks>
    public interface IBoloGeneralSubject : IBoloSubject
    {
        string? Title { get; }
        string? Description { get; }
    }
}
