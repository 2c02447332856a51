using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Records.ViewModels.Notes.LinkedRecords
{
    /// <summary>
    /// ViewModel for <see cref="NoteLinkedRecordsViewModel"/>
    /// </summary>
    public interface INoteLinkedRecordsViewModel : IDestructible
    {
        /// <summary>
        /// The sync state of the linked records.
        /// </summary>
        SyncStatus SummarySyncIndicator { get; }
    }
}
