/*
 * Mirrors a field that holds a collection of list item ids as an observable collection of the
 * matching list item choice view models. Each load rebuilds SelectedItems from Value and hooks the
 * new collection, so any add, remove or move in it writes the ids back to Value.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class MultiselectListItemChoiceFieldViewModel : BaseListItemChoiceFieldViewModel<ICollection<string>, IMultiselectListItemChoiceField>
{
    private ObservableCollection<ListItemChoiceViewModel> _selectedItems = new ObservableCollection<ListItemChoiceViewModel>();

    public MultiselectListItemChoiceFieldViewModel(IMultiselectListItemChoiceField primitiveField, ILogger<MultiselectListItemChoiceFieldViewModel> logger, ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext)
        : base(primitiveField, logger, parentViewModel, formViewModelContext)
    {
    }

    protected override void LoadFromModel()
    {
        base.LoadFromModel();
        this.UpdateSelectedFromValue();
    }

    private void UpdateSelectedFromValue()
    {
        this.RunUpdateAction(() =>
        {
            // The handler is detached from the collection about to be replaced, so the old
            // collection can no longer write Value.
            this.CleanupSelectedItems();
            // Join keeps the order of Codes and drops ids with no matching item. A null Value
            // gives no items, and an id listed twice yields its item twice. For example, Codes x,
            // y, z with Value [z, x] gives [x, z].
            var selected = Codes.Join(this.Value.ToNonNull(), x => x.Id, y => y, (vm, _) => vm);
            this.SelectedItems = selected.ToObservableCollection();
            this.SelectedItems.CollectionChanged += SelectedItemsOnCollectionChanged;
        });
    }

    private void CleanupSelectedItems()
    {
        if (this.SelectedItems != null)
        {
            this.SelectedItems.CollectionChanged -= SelectedItemsOnCollectionChanged;
        }
    }

    private void SelectedItemsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        this.RunUpdateAction(() =>
        {
            // Ids are written in the collection's current order as a new list.
            this.Value = this.SelectedItems.Select(x => x.Id).ToList();
        });
    }

    public ObservableCollection<ListItemChoiceViewModel> SelectedItems 
    {
        get => _selectedItems;
        set => SetProperty(ref _selectedItems, value);
    }
}
