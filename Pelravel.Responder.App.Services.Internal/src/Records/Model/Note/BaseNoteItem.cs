/*
 * Base for items held by a note. Each item keeps its parent note and uses that note's lock and
 * Edit methods. Removing an item takes it out of the parent and then disposes it. By default every
 * item is serialized, and its gateway DTO can be rendered as JSON.
 */
using MoreLinq.Extensions;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Newtonsoft.Json;
using System;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note;

public abstract class BaseNoteItem : INoteItem, IDisposable
{
    private readonly INoteInternal _parent;

    protected BaseNoteItem(INoteInternal parent)
    {
        _parent = parent;
    }

    // ---------------------------------------
    // Properties

    public abstract NoteItemType Type { get; }

    public INote Parent => _parent;

    /// <summary>
    /// The parent's lock, so item reads and parent changes use the same lock.
    /// </summary>
    protected object Lock => _parent.Lock;

    // ---------------------------------------
    // API methods

    public virtual void Remove()
    {
        // The parent drops the item before OnRemoved disposes it; overrides of OnRemoved that skip
        // the base call also skip Dispose.
        _parent.RemoveItem(this);
        OnRemoved();
    }

    public virtual void OnRemoved()
    {
        Dispose();
    }

    /// <summary>
    /// Default is true; subclasses narrow it, as MediaNoteItem does.
    /// </summary>
    public virtual bool ShouldSerialize() => true;

    public abstract Core.GatewayClients.Generated.Notes.NoteItem ToDto();

    // ---------------------------------------
    // Helpers

    public string ToDtoJson()
    {
        // Uses the Newtonsoft.Json default settings on whatever DTO the subclass builds.
        return JsonConvert.SerializeObject(ToDto());
    }

    /// <summary>
    /// Same as the generic Edit below, but for updates that return nothing.
    /// </summary>
    protected void TryEdit(Action<Core.DataModel.Services.Base.Updates.IUpdateContext> update)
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
