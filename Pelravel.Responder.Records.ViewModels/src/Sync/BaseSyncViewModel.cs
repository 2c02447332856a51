using System;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Core.Media.Syncing;

namespace Pelravel.Responder.Records.ViewModels.Sync
{
    /// <summary>
    /// View model base for the global and individual sync view models
    /// </summary>
    public abstract class BaseSyncViewModel : ViewModelBase, ISyncStatusSummaryListener, IDestructible
    {
        public event EventHandler IsActiveChanged;

        private readonly bool _useUploadSyncText;
        private SyncStatus _syncStatus;
        private string _sycStatusText;
        private bool _isActive;

        /// <Summary>
        /// Constructor for the Sync view model
        /// </Summary>
        /// <param name="aggregator">The <see cref="ISyncStatusAggregator"/></param>
        /// <param name="uiContext">The <see cref="IUiContext"/></param>
        protected BaseSyncViewModel(ISyncStatusAggregator aggregator, IUiContext uiContext, bool useUploadSyncText = false)
        {
            _useUploadSyncText = useUploadSyncText;
            Aggregator = aggregator;
            UiContext = uiContext;

            Aggregator.RegisterForStateChange(this);
        }
        
        /// <summary>
        /// The <see cref="ISyncStatusAggregator"/>
        /// </summary>
        public ISyncStatusAggregator Aggregator { get; }
        
        /// <summary>
        /// The ui context
        /// </summary>
        public IUiContext UiContext { get; }

        /// <Summary>
        /// The SyncStatus
        /// </Summary>
        public SyncStatus SyncStatus
        {
            get => _syncStatus;
            private set => SetProperty(ref _syncStatus, value);
        }

        /// <summary>
        /// The SyncStatusText
        /// </summary>
        public string SyncStatusText
        {
            get => _sycStatusText;
            private set => SetProperty(ref _sycStatusText, value);
        }

        /// <summary>
        /// True if the SyncStatus is not Complete
        /// </summary>
        public bool IsActive
        {
            get => _isActive;
            private set
            {
                if (SetProperty(ref _isActive, value))
                    IsActiveChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <inheritdoc />
        public void OnSyncStatusChanged(ISyncStatusSummary item)
        {
            UiContext.DispatchService.InvokeAsync(Refresh);
        }

        /// <summary>
        /// Refreshes the view model based on the <see cref="ISyncStatusSummary" />
        /// </summary>
        protected virtual void Refresh()
        {
            SyncStatus = Aggregator.SyncStatus;
            SyncStatusText = _useUploadSyncText
                ? SyncStatus.ToUploadSyncStatusText()
                : SyncStatus.ToSyncStatusText();
            IsActive = SyncStatus != SyncStatus.Complete;
        }

        /// <inheritdoc />
        public virtual void Destroy()
        {
            Aggregator.UnRegisterForStateChange(this);
        }
    }
}
