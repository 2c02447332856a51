/*
 * Base class for items held by a note. Each item keeps its owning note, shares that note's lock
 * object, and routes edits and its own removal through the note. Subclasses supply the item type
 * and the DTO, which JSON serialization is built on.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Records.Services.Model.Note;
using Pelravel.Responder.Records.Services.Model.Note.Items;
using Newtonsoft.Json;

namespace Pelravel.Responder.Records.Services.Internal.Model.Note;

public abstract class BaseNoteItem : INoteItem, IDisposable
{
    private readonly INoteInternal _parent;

    protected BaseNoteItem(INoteInternal parent)
    {
        _parent = parent;
    }

    public INote Parent => _parent;
    public abstract NoteItemType Type { get; }

    /// <summary>
    /// Items have no lock of their own and use the parent note's lock object.
    /// </summary>
    protected object Lock => _parent.Lock;

    public virtual void Remove()
    {
        // The item is taken out of the parent first, and OnRemoved runs after that; by default
        // OnRemoved disposes the item.
        _parent.RemoveItem(this);
        OnRemoved();
    }

    public virtual void OnRemoved()
    {
        Dispose();
    }

    public virtual bool ShouldSerialize()
    {
        return true;
    }

    public string ToDtoJson()
    {
        return JsonConvert.SerializeObject(ToDto());
    }

    public abstract NoteItem ToDto();

    protected void TryEdit(Action<IUpdateContext> update)
    {
        _parent.Edit(update);
    }

    protected T Edit<T>(Func<T> update)
    {
        return _parent.Edit(update);
    }

    public virtual void Dispose()
    {
    }
}
