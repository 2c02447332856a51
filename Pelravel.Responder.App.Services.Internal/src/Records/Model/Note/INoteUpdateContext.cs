/*
 * Extends the generic update context for notes by pairing a flag with a Record method, once for
 * pending link changes and once for workspace state changes.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note
{
    public interface INoteUpdateContext : IUpdateContext<INoteUpdateContext>
    {
        bool IsPendingLinksChanged { get; }
        void RecordPendingLinkChange();
        bool IsWorkspaceStateChanged { get; }
        void RecordWorkspaceStateChange();
    }
}
