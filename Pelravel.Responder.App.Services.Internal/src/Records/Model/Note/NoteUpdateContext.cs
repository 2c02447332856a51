/*
 * Carries per-update flags recording whether a note's pending links or workspace state changed, so
 * code running after the edit can act on them.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note;

public class NoteUpdateContext : BaseUpdateContext<INoteUpdateContext>, INoteUpdateContext
{
    /// <summary>
    /// Both flags start false and are only ever set to true here; they are read and written under
    /// the base context's lock.
    /// </summary>
    private bool _isPendingLinksChanged;
    private bool _isWorkspaceStateChanged;
    public bool IsPendingLinksChanged
    {
        get
        {
            lock (Lock)
            {
                return _isPendingLinksChanged;
            }
        }
    }

    public bool IsWorkspaceStateChanged
    {
        get
        {
            lock (Lock)
            {
                return _isWorkspaceStateChanged;
            }
        }
    }

    public void RecordPendingLinkChange()
    {
        lock (Lock)
        {
            _isPendingLinksChanged = true;
        }
    }

    public void RecordWorkspaceStateChange()
    {
        lock (Lock)
        {
            _isWorkspaceStateChanged = true;
        }
    }

    public override void FireEvent(InternalUpdateEvent<INoteUpdateContext>? eventHandler)
    {
        // Handlers receive this same context; a null handler means nobody subscribed and nothing
        // happens.
        eventHandler?.Invoke(this);
    }

    public override void FireEvent<TEventArgs>(InternalUpdateEvent<INoteUpdateContext, TEventArgs>? eventHandler, TEventArgs value)
    {
        eventHandler?.Invoke(this, value);
    }
}
