/*
 * Groups the media note items that display one evidence item. Count is the number of such items,
 * and the evidence collection drops the group when Count reaches zero. The list allows duplicates,
 * and Remove takes out the first match only.
 */
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note;

public class NoteEvidenceItemReferences : INoteEvidenceItemReferences
{
    public IEvidenceItem EvidenceItem { get; }

    private readonly List<MediaNoteItem> _media;
    public IReadOnlyCollection<MediaNoteItem> MediaInternal => _media;
    public IReadOnlyCollection<IMediaNoteItem> Media => _media;

    public NoteEvidenceItemReferences(IEvidenceItem evidenceItem)
    {
        EvidenceItem = evidenceItem;
        _media = [];
    }

    public void Add(MediaNoteItem item)
    {
        _media.Add(item);
    }

    public void Remove(MediaNoteItem item)
    {
        _media.Remove(item);
    }

    public int Count => _media.Count;
}
