/*
 * The tags of a note, replaced as a whole through UpdateTags and announced by Updated.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Records.Services.Model.Note.Tags;

public interface INoteTags
{
    event System.EventHandler Updated;

    IReadOnlyCollection<Tag> Values { get; }

    void UpdateTags(IReadOnlyCollection<Tag> tags);
}
