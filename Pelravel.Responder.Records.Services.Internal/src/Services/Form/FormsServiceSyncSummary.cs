/*
 * Aggregates sync status across the forms the service publishes: each form added to the filtered
 * change stream has its SyncStatusSummary tracked, and each removed form has it untracked. The
 * subscription starts in the constructor and lasts until Dispose.
 */
using System;
using DynamicData;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Records.Services.Model;

namespace Pelravel.Responder.Records.Services.Internal.Services.Form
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
            base.UnTrackItemStateChange(form.SyncStatusSummary);
        }

        private void OnFormAdded(IForm form)
        {
            base.TrackItemStateChange(form.SyncStatusSummary);
        }

        public override void Dispose()
        {
            base.Dispose();
            // The subscription is disposed after the base class, so changes arriving in between
            // can still reach OnFormAdded or OnFormRemoved.
            _subscription?.Dispose();
        }
    }
}
