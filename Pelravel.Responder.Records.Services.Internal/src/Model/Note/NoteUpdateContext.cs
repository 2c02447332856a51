/*
 * Update context for note edits. Beyond the base context, it carries two flags for pending-link
 * and workspace-state changes. A flag is set to true under the context's Lock and is never cleared
 * here, so one change anywhere in the update is enough to set it. It fires internal update events
 * by passing itself to the handler.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

namespace Pelravel.Responder.Records.Services.Internal.Model.Note
{
    public class NoteUpdateContext : BaseUpdateContext<INoteUpdateContext>, INoteUpdateContext
    {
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
            // A null handler means there are no subscribers, and nothing happens.
            eventHandler?.Invoke(this);
        }

        public override void FireEvent<TEventArgs>(InternalUpdateEvent<INoteUpdateContext, TEventArgs>? eventHandler, TEventArgs value)
        {
            eventHandler?.Invoke(this, value);
        }
    }
}
