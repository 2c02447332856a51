/*
 * Pairs one evidence item with the note's media items that reference it, along with a count of
 * those references.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Syncing;

namespace Pelravel.Responder.App.Services.Records.Model.Note.Items;

public interface INoteEvidenceItemReferences
{
    IEvidenceItem EvidenceItem { get; }
    IReadOnlyCollection<IMediaNoteItem> Media { get; }

    int Count { get; }
}
