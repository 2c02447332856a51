/*
 * Observable subset of a note's media item view models that are still unsynced, holding at most
 * one entry per evidence item. It is filled once from the note collection, and each added entry is
 * subscribed to SyncStatusChanged. When an entry reports synced, it is removed through the UI
 * dispatch service, and the removal also unsubscribes it. The comparer treats two view models as
 * equal when they wrap the same evidence item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Records.ViewModels.Notes.Items;

public class UploadingNoteItems : ObservableCollection<IMediaNoteItemViewModel>, IDestructible
{
    private readonly IUiContext _uiContext;

    public UploadingNoteItems(INoteItemViewModelCollection items, IUiContext uiContext)
    {
        _uiContext = uiContext;

        var comparer = new MediaNoteItemEvidenceEqualityComparer();

        // Distinct keeps the first view model for each evidence item; for example, two view models
        // on one evidence item give a single entry.
        items.OfType<IMediaNoteItemViewModel>()
            .Where(x => x.SyncStatusViewModel.IsSynced == false)
            .Distinct(comparer)
            .ForEach(Add);
    }

    protected override void InsertItem(int index, IMediaNoteItemViewModel item)
    {
        // Null items are ignored without an error.
        if (item != null)
        {
            RegisterChanges(item);

            base.InsertItem(index, item);
            
            // An item that is already synced when inserted is removed at once, so only unsynced
            // entries remain.
            RemoveIfSynced(item);
        }
    }

    protected override void RemoveItem(int index)
    {
        IMediaNoteItemViewModel item = this[index];

        UnRegisterChanges(item);
        
        base.RemoveItem(index);
    }

    protected override void ClearItems()
    {
        // Every entry is unsubscribed first, because the base clear does not go through
        // RemoveItem.
        UnRegisterItemChanges();
        
        base.ClearItems();
    }

    private void RegisterChanges(IMediaNoteItemViewModel item)
    {
        if (item != null)
        {
            item.SyncStatusChanged += OnSyncStatusChanged;
        }
    }

    private void UnRegisterChanges(IMediaNoteItemViewModel item)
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
        if (sender is IMediaNoteItemViewModel item)
        {
            // Removal is deferred to the UI context. The Contains check in RemoveIfSynced covers
            // an item that was removed in the meantime.
            _uiContext.DispatchService.InvokeAsync(() => RemoveIfSynced(item));
        }
    }

    private void RemoveIfSynced(IMediaNoteItemViewModel item)
    {
        if (item.SyncStatusViewModel.IsSynced && Contains(item))
        {
            Remove(item);
        }
    }

    public void Destroy()
    {
        // Destroy unsubscribes the entries but leaves them in the list.
        UnRegisterItemChanges();
    }
}

public class MediaNoteItemEvidenceEqualityComparer : IEqualityComparer<IMediaNoteItemViewModel>
{
    public bool Equals(IMediaNoteItemViewModel item1, IMediaNoteItemViewModel item2)
    {
        // Two null items are not equal under this comparer.
        return item1 != null
               && item2 != null
               && Equals(item1.EvidenceItem, item2.EvidenceItem);
    }

    public int GetHashCode(IMediaNoteItemViewModel item)
    {
        // Hashing by the evidence item matches Equals, which Distinct relies on.
        return item.EvidenceItem.GetHashCode();
    }
}
