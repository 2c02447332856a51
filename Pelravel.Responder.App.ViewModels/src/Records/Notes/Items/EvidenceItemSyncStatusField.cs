/*
 * Shows an evidence item's expanded sync status text as a labelled display field. The field
 * creates and owns an EvidenceItemSyncViewModel. It copies that view model's
 * ExpandedSyncStatusText into Value at construction and again on every change of that property.
 * Destroy detaches the handler and then destroys the sync view model.
 */
using System.ComponentModel;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public class EvidenceItemSyncStatusField : DisplayFieldViewModel, IDestructible
{
    private readonly EvidenceItemSyncViewModel _sync;

    public EvidenceItemSyncStatusField(IUiContext uiContext, IEvidenceItem media) : base(Properties.Resources.Notes_SyncStatus, null)
    {
        // The field owns this instance, so its Destroy must destroy this one as well.
        _sync = new EvidenceItemSyncViewModel(media, uiContext);
        _sync.RegisterPropertyChangeEvent(nameof(EvidenceItemSyncViewModel.ExpandedSyncStatusText), OnExpandedSyncStatusTextChanged);

        Value = _sync.ExpandedSyncStatusText;
    }

    private void OnExpandedSyncStatusTextChanged(object sender, PropertyChangedEventArgs e)
    {
        Value = _sync?.ExpandedSyncStatusText;
    }

    public void Destroy()
    {
        // The handler is detached before the sync view model is destroyed, so no late notification
        // writes to Value.
        _sync.RemovePropertyChangeEvent(nameof(EvidenceItemSyncViewModel.ExpandedSyncStatusText), OnExpandedSyncStatusTextChanged);
        _sync.Destroy();
    }
}
