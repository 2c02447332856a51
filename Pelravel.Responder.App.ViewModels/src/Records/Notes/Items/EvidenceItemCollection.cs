/*
 * Mirrors a note's evidence items into a keyed list of item view models and exposes a sorted,
 * filtered view over that list for display. Initialize must run first: it attaches add and remove
 * handlers and then seeds the list from the items already present. Later changes arrive through
 * those events and are passed to the UI dispatcher before the list is touched. The view hides
 * items without a display date and sorts the rest by that date in ascending order. Destroy
 * detaches the handlers and destroys every item view model and the view.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public class EvidenceItemCollection : BaseLoggingViewModel, IParameterizedViewModel<INote>, IDestructible
{
    private INote _note;

    private INoteEvidenceItemCollection _evidenceItems;

    public EvidenceItemCollection(ILogger<EvidenceItemCollection> logger, IUiContext uiContext) : base(logger, uiContext)
    {
        // The list is keyed by Id, so AddItem can skip duplicates and RemoveItem can find an
        // item's view model without scanning.
        Media = new KeyedObservableCollection<BaseEvidenceItemViewModel>(x => x.Id);
        View = uiContext.CollectionViewManager.GetListView(Media);
        
        // Items whose DisplayDate is null stay in Media but are hidden; with live filtering they
        // appear once a date is set.
        View.Filter += o => o is IEvidenceItemViewModel evidenceItemViewModel && evidenceItemViewModel.DisplayDate.HasValue;
        View.IsLiveSorting  = true;
        View.IsLiveFiltering = true;
        
        View.SortDescriptions.Add(new SortDescription(nameof(IEvidenceItemViewModel.DisplayDate), SortDirection.Ascending));
        
        // DisplayDate is registered as the property whose changes drive the live filter and sort
        // for items already in the list.
        View.LiveFilteringProperties.Add(nameof(IEvidenceItemViewModel.DisplayDate));
        View.LiveSortingProperties.Add(nameof(IEvidenceItemViewModel.DisplayDate));
    }

    public void Initialize(INote note)
    {
        _note = note;

        _evidenceItems = _note.EvidenceItems;

        _evidenceItems.ItemAdded += EvidenceItemsOnItemAdded;
        _evidenceItems.ItemRemoved += EvidenceItemsOnItemRemoved;

        // Seeding runs on the calling thread after the handlers are attached. If an add event
        // repeats a seeded item, AddItem's id check skips it.
        _evidenceItems.Values.ForEach(AddItem);
    }

    public KeyedObservableCollection<BaseEvidenceItemViewModel> Media { get; }
    
    public IListCollectionView View { get; }
    
    /// <summary>
    /// Delegates to the note's collection; a null item passes a null evidence item through.
    /// </summary>
    public int GetItemReferenceCount(BaseEvidenceItemViewModel item) => _evidenceItems.GetItemReferenceCount(item?.EvidenceItem);

    private void EvidenceItemsOnItemRemoved(object sender, INoteEvidenceItemReferences item)
    {
        // The event can be raised off the UI thread, so removal is queued on the dispatcher and
        // the bound list only changes there.
        _uiContext.DispatchService.InvokeAsync(() => 
            RemoveItem(item));
    }

    private void EvidenceItemsOnItemAdded(object sender, INoteEvidenceItemReferences item)
    {
        _uiContext.DispatchService.InvokeAsync(() => 
            AddItem(item));
    }

    private void AddItem(INoteEvidenceItemReferences item)
    {
        // Duplicate guard: the same evidence item Id may be announced by both the seed and an add
        // event.
        if (Media.Contains(item.EvidenceItem.Id))
        {
            return;
        }

        // The concrete view model type is chosen by the extension from the evidence item.
        var finalEvidenceItem = NoteItemExtensions.CreateNoteEvidenceItemViewModel(_uiContext, _note, item.EvidenceItem);
        Media.Add(finalEvidenceItem);
    }

    private void RemoveItem(INoteEvidenceItemReferences item)
    {
        if (Media.TryGetValue(item.EvidenceItem.Id, out var evidenceItem))
        {
            Media.Remove(evidenceItem);

            // A removed view model is destroyed so that it releases its own subscriptions.
            DestroyItem(evidenceItem);
        }
    }

    private void DestroyItem(BaseEvidenceItemViewModel item)
    {
        item.Destroy();
    }

    public void Destroy()
    {            
        _evidenceItems.ItemAdded -= EvidenceItemsOnItemAdded;
        _evidenceItems.ItemRemoved -= EvidenceItemsOnItemRemoved;
            
        Media.ForEach(DestroyItem);
            
        View?.Destroy();
    }
}
