/*
 * Aggregates the sync state of every timeline-visible form. It starts tracking a form's sync
 * summary when the form is added to the form stream and stops when the form is removed. The
 * subscription lives until Dispose, which releases the base tracking before ending the
 * subscription.
 */
using System.Reactive.Concurrency;
using DynamicData;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Core.Media.Syncing;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form
{
    public class FormsServiceSyncSummary : SyncStatusAggregator
    {
        private readonly IDisposable _subscription;

        public FormsServiceSyncSummary(IFormsService service)
        {
            _subscription = service.ConnectToFormChanges()
                .OnItemAdded(OnFormAdded)
                .OnItemRemoved(OnFormRemoved)
                .Subscribe();
        }

        private void OnFormRemoved(IForm form)
        {
            UnTrackItemStateChange(form.SyncStatusSummary);
        }

        private void OnFormAdded(IForm form)
        {
            TrackItemStateChange(form.SyncStatusSummary);
        }

        public override void Dispose()
        {
            base.Dispose();
            _subscription?.Dispose();
        }
    }
}
