using System.Collections.Generic;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Records.Services.Sync;
using Pelravel.Responder.Infrastructure.ViewModels.Banners;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;

namespace Pelravel.Responder.Records.ViewModels.Sync
{
    /// <summary>
    /// View model for the global IGlobalSyncViewModel status bar notification.
    /// </summary>
    public class GlobalSyncViewModel : BaseSyncViewModel, IGlobalSyncViewModel
    {
        /// <summary>
        /// Resource name of icon for Notes sync
        /// </summary>
        private const string NoteIcon = "IconNote";
        
        /// <summary>
        /// Resource name of icon for Forms sync
        /// </summary>
        private const string FormIcon = "IconCitation";
        
        /// <summary>
        /// Resource name of icon for Evidence sync
        /// </summary>
        private const string EvidenceIcon = "IconAttachment";

        /// <summary>
        /// Constructor for the Global Sync view model
        /// </summary>
        /// <param name="syncStatus">The <see cref="IGlobalSyncStatus"/></param>
        /// <param name="uiContext">The <see cref="IUiContext"/></param>
        /// <param name="offlineBannerViewModel"></param>
        public GlobalSyncViewModel(
            IGlobalSyncStatus syncStatus,
            IUiContext uiContext,
            IOfflineBannerViewModel offlineBannerViewModel)
            : base(syncStatus, uiContext)
        {
            SyncList = new List<SyncViewModel>();
            OfflineBanner = offlineBannerViewModel;
            AddSyncToList(CreateFormsSync(syncStatus.FormsSync, uiContext));
            AddSyncToList(CreateNotesSync(syncStatus.NotesSync, uiContext));
            AddSyncToList(CreateEvidenceSync(syncStatus.EvidenceSync, uiContext));
            Refresh();
        }

        /// <summary>
        /// The Offline Banner view model
        /// </summary>
        public IOfflineBannerViewModel OfflineBanner { get; }

        /// <summary>
        /// The Sync Summary
        /// </summary>
        public string Header => Properties.Resources.Notes_OverallSyncHeader;

        /// <summary>
        /// The individual sync summaries for the entities included in the global sync.
        /// </summary>
        public List<SyncViewModel> SyncList { get; }

        /// <inheritdoc/>
        protected sealed override void Refresh()
        {
            base.Refresh();
        }

        private void AddSyncToList(SyncViewModel sync)
        {
            SyncList.Add(sync);
        }

        private void DestroySync(SyncViewModel sync)
        {
            sync.Destroy();
        }
        
        /// <inheritdoc />
        public override void Destroy()
        {
            base.Destroy();
            SyncList.ForEach(DestroySync);
        }

        private static SyncViewModel CreateNotesSync(
            ISyncStatusAggregator aggregator,
            IUiContext uiContext)
        {
            return new SyncViewModel(
                NoteIcon,
                Properties.Resources.Notes_Note,
                Properties.Resources.Notes_Notes,
                aggregator, uiContext);
        }

        private static SyncViewModel CreateFormsSync(
            ISyncStatusAggregator aggregator,
            IUiContext uiContext)
        {
            return new SyncViewModel(
                FormIcon,
                Properties.Resources.Records_Form,
                Properties.Resources.Records_Forms,
                aggregator, uiContext);
        }

        private static SyncViewModel CreateEvidenceSync(
            ISyncStatusAggregator aggregator,
            IUiContext uiContext)
        {
            return new SyncViewModel(
                EvidenceIcon,
                Properties.Resources.Records_MediaItem,
                Properties.Resources.Records_MediaItems,
                aggregator, uiContext, true);
        }
    }
}
