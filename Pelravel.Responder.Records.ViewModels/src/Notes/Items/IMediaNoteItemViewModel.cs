using System;
using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.Records.ViewModels.Notes.Items
{
    public interface IMediaNoteItemViewModel : INoteItemViewModel
    {
        event EventHandler SyncStatusChanged;

        /// <summary>
        /// The ID of this note item (does not change while saving)
        /// </summary>
        string Id { get; }

        /// <summary>
        /// The Evidence item
        /// </summary>
        IEvidenceItem EvidenceItem { get; }

        /// <summary>
        /// The file name
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// Determines if media is imported from an external source. Imported media can be edited and deleted, but not saved back to its source
        /// and not "dirty".
        /// </summary>
        bool IsImported { get; }

        /// <summary>
        /// The DateTimeOffset to display for the media
        /// </summary>
        DateTimeOffset? DisplayDate { get; }

        /// <summary>
        /// The related info (primarily used to display in a heads up notification)
        /// </summary>
        MediaNoteItemInfo NoteItemInfo { get; }

        /// <summary>
        /// ViewModel for sync status UI
        /// </summary>
        MediaNoteItemSyncViewModel SyncStatusViewModel { get; }
    }
}
