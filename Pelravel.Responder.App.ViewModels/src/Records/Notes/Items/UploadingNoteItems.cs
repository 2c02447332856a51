/*
 * Observable list of evidence view models whose media has not yet synced, seeded from an
 * EvidenceItemCollection's Media. Every added item is subscribed to its sync status and dropped
 * once it reports synced, either right after insertion or later when its status changes. Removal
 * and clearing unsubscribe; Destroy unsubscribes every item but leaves the list as it is.
 */
using System;
using System.Collections.ObjectModel;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public class UploadingNoteItems : ObservableCollection<IEvidenceItemViewModel>, IDestructible
{
    private readonly IUiContext _uiContext;

    public UploadingNoteItems(EvidenceItemCollection itemCollection, IUiContext uiContext)
    {
        _uiContext = uiContext;

        itemCollection.Media.ForEach(Add);
    }

    protected override void InsertItem(int index, IEvidenceItemViewModel item)
    {
        // Null items are ignored. An item that is already synced is subscribed, inserted and then
        // removed at once, which also unsubscribes it, so it never stays in the list.
        if (item != null)
        {
            RegisterChanges(item);
            base.InsertItem(index, item);

            RemoveIfSynced(item);
        }
    }

    protected override void RemoveItem(int index)
    {
        var item = this[index];
        UnRegisterChanges(item);
        base.RemoveItem(index);
    }

    protected override void ClearItems()
    {
        UnRegisterItemChanges();
        base.ClearItems();
    }

    private void RegisterChanges(IEvidenceItemViewModel item)
    {
        if (item != null)
        {
            item.SyncStatusChanged += OnSyncStatusChanged;
        }
    }

    private void UnRegisterChanges(IEvidenceItemViewModel item)
    {
        if (item != null)
        {
            item.SyncStatusChanged -= OnSyncStatusChanged;
        }
    }

    private void UnRegisterItemChanges()
    {
        this.ForEach(UnRegisterChanges);
    }

    private void OnSyncStatusChanged(object sender, EventArgs e)
    {
        if (sender is IEvidenceItemViewModel item)
        {
            // Removal is dispatched. The Contains check in RemoveIfSynced skips items that were
            // already taken out.
            _uiContext.DispatchService.InvokeAsync(() => RemoveIfSynced(item));
        }
    }

    private void RemoveIfSynced(IEvidenceItemViewModel item)
    {
        if (item.SyncStatusViewModel.IsSynced &&
            Contains(item))
        {
            Remove(item);
        }
    }

    public void Destroy()
    {
        UnRegisterItemChanges();
    }
}
