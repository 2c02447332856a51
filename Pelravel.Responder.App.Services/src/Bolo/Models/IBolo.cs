/*
 * A be-on-the-lookout alert. It carries an entity tag, ids, audit times and users, title and
 * narrative, priority, status, an active window and its subjects, plus a test against a filter.
 */
namespace Pelravel.Responder.App.Services.Bolo.Models
{
    public interface IBolo : IBoloContent
    {
        string? ETag { get; }
        string Id { get; }
        string BoloRef { get; }
        string? AgencyId { get; }
        DateTimeOffset? CreatedDateTime { get; }
        DateTimeOffset? UpdatedDateTime { get; }
        string? CreatedByUserId { get; }
        string? UpdatedByUserId { get; }
        string? Title { get; }
        string? Narrative { get; }
        BoloPriority Priority { get; }
        BoloStatus Status { get; }
        DateTimeOffset? StartDateTime { get; }
        DateTimeOffset? ExpirationDateTime { get; }
        IBoloSubjects Subjects { get; }

        bool MatchesFilter(BoloFilter filter);
    }
}
