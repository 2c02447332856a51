/*
 * Base class for media note items. It keeps the typed note item and the UI context for subclasses,
 * and builds two helpers per item: one tracking sync status and one backing the expandable info
 * panel. Reads such as Id, file name, import flag and display date go straight to the item's
 * evidence item, so they reflect its current values. Sync status changes from the helper are
 * re-raised from this object as SyncStatusChanged.
 */
using System;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Records.Services.Model.Note.Items;
using Pelravel.Responder.Records.ViewModels.Messages;

namespace Pelravel.Responder.Records.ViewModels.Notes.Items
{
    public abstract class BaseMediaNoteItemViewModel<T> : BaseNoteItemViewModel<T>, IMediaNoteItemViewModel
        where T : IMediaNoteItem
    {
        protected readonly T MediaEntryItem;
        protected readonly IUiContext UiContext;

        public event EventHandler SyncStatusChanged;


        protected BaseMediaNoteItemViewModel(T item, IUiContext uiContext) : base(item)
        {
            UiContext = uiContext;
            MediaEntryItem = item;
            SyncStatusViewModel = new MediaNoteItemSyncViewModel(item, uiContext);
            NoteItemInfo = new MediaNoteItemInfo(uiContext, item);

            // Forwarded by the handler below with this view model as the sender and empty event
            // args.
            SyncStatusViewModel.SyncStatusChanged += SyncStatusViewModel_SyncStatusChanged;
        }

        #region IMediaNoteItemViewModel implementation

        public string Id => MediaEntryItem.Id;

        public IEvidenceItem EvidenceItem => MediaEntryItem.EvidenceItem;

        public MediaNoteItemInfo NoteItemInfo { get; }

        public MediaNoteItemSyncViewModel SyncStatusViewModel { get; }

        public bool IsImported => MediaEntryItem.EvidenceItem.IsImported;

        public string FileName => MediaEntryItem.EvidenceItem.OriginalFileName;

        /// <summary>
        /// Imported items show their import time and captured items their start time; either value
        /// may be null.
        /// </summary>
        public DateTimeOffset? DisplayDate => IsImported ? MediaEntryItem.EvidenceItem.ImportTime : MediaEntryItem.EvidenceItem.StartTime;

        #endregion

        private void SyncStatusViewModel_SyncStatusChanged(object sender, EventArgs e)
        {
            SyncStatusChanged?.Invoke(this, EventArgs.Empty);
        }

        #region Implementation of IDestructible

        public override void Destroy()
        {
            // Detaches from the sync helper, then destroys the info panel, which closes it and
            // removes that panel's own subscriptions.
            base.Destroy();
            SyncStatusViewModel.SyncStatusChanged -= SyncStatusViewModel_SyncStatusChanged;
            NoteItemInfo.Destroy();
        }

        #endregion
    }
}
