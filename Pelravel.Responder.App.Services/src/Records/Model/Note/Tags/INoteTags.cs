/*
 * Holds a note's tags, which are updated from a full collection and announced through Updated.
 */
namespace Pelravel.Responder.App.Services.Records.Model.Note.Tags;

public interface INoteTags
{
    event EventHandler? Updated;
    IReadOnlyCollection<Tag> Values { get; }
    void UpdateTags(IReadOnlyCollection<Tag> tags);
}
