/*
 * Holds a note's ordered text and media items and keeps running text and media counts. Every
 * insert and removal is forwarded to the evidence collection, so attachment reference counts
 * follow the items. Removing an attachment's media items can leave text items next to each other;
 * those runs are then folded into one item.
 */
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note;

public class NoteItemCollection : INoteItemCollection
{
    private readonly INoteInternal _note;
    private readonly NoteEvidenceItemCollection _evidenceReferences;
    private List<BaseNoteItem> _items;
    private int _mediaCount;
    private int _textCount;
    public event EventHandler? Updated;

    public NoteItemCollection(INoteInternal note, NoteEvidenceItemCollection evidenceItems)
    {
        _note = note;
        _evidenceReferences = evidenceItems;
        _items = [];
    }

    /// <summary>
    /// Uses the note's lock, the same one the evidence collection uses.
    /// </summary>
    private object Lock => _note.Lock;

    public IReadOnlyCollection<INoteItem> Values
    {
        get { lock (Lock) { return _items.ToList(); } }
    }

    public int Count
    {
        get { lock (Lock) { return _items.Count; } }
    }

    public int MediaCount
    {
        get { lock (Lock) { return _mediaCount; } }
    }

    public int TextCount
    {
        get { lock (Lock) { return _textCount; } }
    }

    public bool Contains(BaseNoteItem baseNoteItem)
    {
        return _items.Contains(baseNoteItem);
    }

    /// <summary>
    /// Count takes the lock again, which the reentrant monitor allows when the caller already holds
    /// it.
    /// </summary>
    public void Add(BaseNoteItem item)
    {
        Insert(Count, item);
    }

    /// <summary>
    /// Counts and evidence references are updated before the list insert.
    /// </summary>
    public void Insert(int index, BaseNoteItem item)
    {
        IncrementCounts(item);
        _evidenceReferences.AddEvidenceReferences(item);
        _items.Insert(index, item);
    }

    public void Remove(BaseNoteItem item)
    {
        OnRemoved(item);
        _evidenceReferences.RemoveEvidenceReferences(item);
        _items.Remove(item);
    }

    /// <summary>
    /// Removal calls the item's OnRemoved; disposal calls Dispose instead, and both lower the
    /// counts.
    /// </summary>
    private void OnRemoved(BaseNoteItem item)
    {
        DecrementCounts(item);
        item.OnRemoved();
    }

    private void DisposeItem(BaseNoteItem item)
    {
        DecrementCounts(item);
        item.Dispose();
    }

    /// <summary>
    /// Any type other than Text counts as media.
    /// </summary>
    private void IncrementCounts(BaseNoteItem item)
    {
        if (item.Type == NoteItemType.Text)
        {
            _textCount++;
        }
        else
        {
            _mediaCount++;
        }
    }

    private void DecrementCounts(BaseNoteItem item)
    {
        if (item.Type == NoteItemType.Text)
        {
            _textCount--;
        }
        else
        {
            _mediaCount--;
        }
    }

    /// <summary>
    /// Iterates a copy because each Remove shrinks the reference list. Removing the last media item
    /// already drops the evidence entry, so RemoveAttachment then returns false and records a
    /// change only for an attachment that no item showed. For example, [Text "a", Media X, Text
    /// "b"] with X removed becomes one text item "a", newline, "b".
    /// </summary>
    /// <summary>
    /// Appends the items built from a server copy; a null sequence adds nothing. Listeners hear of
    /// it once the update has run.
    /// </summary>
    public void UpdateFromDto(IEnumerable<BaseNoteItem>? items, INoteUpdateContext context)
    {
        items?.ForEach(Add);
        context.FireEventPostUpdate(Updated, this);
    }

    public void RemoveMediaItemsWithAttachmentId(string attachmentId, INoteUpdateContext noteUpdateContext)
    {
        if (_evidenceReferences.TryGetValue(attachmentId, out var references))
        {
            foreach (var item in references.MediaInternal.ToList())
            {
                Remove(item);
                noteUpdateContext.RecordChange();
            }
        }

        if (_evidenceReferences.RemoveAttachment(attachmentId))
        {
            noteUpdateContext.RecordChange();
        }

        MergeAdjacentText(noteUpdateContext);
    }

    /// <summary>
    /// Walks a copy because items are removed during the loop. Each run of consecutive text items
    /// is folded into its first item, joined with Environment.NewLine, and any media item starts a
    /// new run. Three texts t1, t2, t3 in a row leave t1 holding all three and remove t2 and t3.
    /// </summary>
    private void MergeAdjacentText(INoteUpdateContext noteUpdateContext)
    {
        TextNoteItem? prev = null;
        foreach (var item in _items.ToList())
        {
            switch (item)
            {
                case TextNoteItem text:
                    if (prev == null)
                    {
                        prev = text;
                    }
                    else
                    {
                        prev.Text += Environment.NewLine + text.Text;
                        Remove(text);
                        noteUpdateContext.RecordChange();
                    }

                    break;
                default:
                    prev = null;
                    break;
            }
        }

    }

    /// <summary>
    /// Zeroes the counts directly, so they end at zero even after the per-item decrements.
    /// </summary>
    private void ClearAllUnsafe()
    {
        _items.Clear();
        _mediaCount = 0;
        _textCount = 0;
    }

    /// <summary>
    /// Items get OnRemoved and evidence listeners are cleared before the list empties; the evidence
    /// collection raises no ItemRemoved here.
    /// </summary>
    public void RemoveAllUnsafe()
    {
        _items.ForEach(OnRemoved);
        _evidenceReferences.ClearUnsafe();
        ClearAllUnsafe();
    }

    /// <summary>
    /// Disposes the items under the lock but leaves the evidence references as they are.
    /// </summary>
    public void Dispose()
    {
        lock (Lock)
        {
            _items.ForEach(DisposeItem);
            ClearAllUnsafe();
        }
    }
}
