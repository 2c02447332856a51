using System;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Core.Media.Syncing;

namespace Pelravel.Responder.Records.ViewModels.Sync
{
    /// <summary>
    /// View model for a sync summary in the global IGlobalSyncViewModel
    /// </summary>
    public class SyncViewModel
        : BaseSyncViewModel
    {
        public event EventHandler ActiveCountChanged;
        
        private readonly string _labelSingular;
        private readonly string _labelPlural;
        private bool _isComplete;
        private string _title;
        private int _count;
        
        /// <summary>
        /// Constructor for the Sync Summary
        /// </summary>
        /// <param name="icon">The name of the icon</param>
        /// <param name="labelSingular">The title label when count = 1</param>
        /// <param name="labelPlural">The title label when count != 1</param>
        /// <param name="aggregator">The <see cref="ISyncStatusAggregator"/></param>
        /// <param name="uiContext">The UI context</param>
        /// <param name="useUploadSyncText"></param>
        public SyncViewModel(
            string icon,
            string labelSingular,
            string labelPlural,
            ISyncStatusAggregator aggregator,
            IUiContext uiContext,
            bool useUploadSyncText = false)
            : base(aggregator, uiContext,
                useUploadSyncText)
        {
            _labelSingular = labelSingular;
            _labelPlural = labelPlural;
            Icon = icon;
            Aggregator.ActiveCountChanged += AggregatorOnActiveCountChanged;
            Refresh();
        }

        /// <summary>
        /// The name of the icon 
        /// </summary>
        public string Icon { get; set; }
        
        /// <Summary>
        /// True if there are no active items
        /// </Summary>
        public bool IsComplete
        {
            get => _isComplete;
            private set => SetProperty(ref _isComplete, value);
        }

        /// <summary>
        /// The title for the sync summary
        /// </summary>
        public string Title
        {
            get => _title;
            private set => SetProperty(ref _title, value);
        }

        /// <summary>
        /// The number of items syncing - 2 for say 2 notes are syncing.
        /// </summary>
        public int ActiveCount
        {
            get => _count;
            private set
            {
                if (SetProperty(ref _count, value))
                {
                    ActiveCountChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        private void AggregatorOnActiveCountChanged(object sender, EventArgs e)
        {
            UiContext.DispatchService.InvokeAsync(Refresh);
        }

        /// <inheritdoc />
        protected sealed override void Refresh()
        {
            base.Refresh();
            ActiveCount = Aggregator.ActiveCount;
            IsComplete = ActiveCount == 0;
            Title = CreateTitle(ActiveCount);
        }

        private string CreateTitle(int count)
        {
            var format = count == 1 ? _labelSingular : _labelPlural;
            return $"{count} {format}";
        }

        /// <inheritdoc />
        public override void Destroy()
        {
            base.Destroy();
            Aggregator.ActiveCountChanged -= AggregatorOnActiveCountChanged;
        }
    }
}
