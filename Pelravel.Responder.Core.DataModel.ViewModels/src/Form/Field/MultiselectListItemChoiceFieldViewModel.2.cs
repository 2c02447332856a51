/*
 * Shows the field's value, a collection of code strings, as an observable list of the choice view
 * models whose Id matches one of those codes. Loading rebuilds the list from Value and subscribes
 * to its changes. Every later add or remove in the list writes the selected Ids back into Value.
 * Both directions run through RunUpdateAction.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using ICollection = System.Collections.Generic.ICollection<string>;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class MultiselectListItemChoiceFieldViewModel : BaseListItemChoiceFieldViewModel<ICollection, IMultiselectListItemChoiceField>
    {
        private ObservableCollection<ListItemChoiceViewModel> _selectedItems = new();

        public MultiselectListItemChoiceFieldViewModel(IMultiselectListItemChoiceField primitiveField,
            ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext)
            : base(primitiveField, parentViewModel, formViewModelContext)
        {
        }

        protected override void LoadFromModel()
        {
            base.LoadFromModel();

            UpdateSelectedFromValue();
        }

        private void UpdateSelectedFromValue()
        {
            RunUpdateAction(() =>
            {
                // Detach from the old list first, or edits to it would still overwrite Value after
                // it has been replaced.
                CleanupSelectedItems();

                // Join keeps the order of Codes and drops any code in Value that matches no Id. A
                // code that appears twice in Value yields its choice twice.
                SelectedItems = Codes.Join(Value.ToNonNull(),
                        x => x.Id,
                        y => y,
                        (vm, c) => vm)
                    .ToObservableCollection();

                SelectedItems.CollectionChanged += SelectedItemsOnCollectionChanged;
            });
        }

        private void CleanupSelectedItems()
        {
            if (SelectedItems is not null)
            {
                SelectedItems.CollectionChanged -= SelectedItemsOnCollectionChanged;
            }
        }

        private void SelectedItemsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Each change writes a new list of Ids; with choices a and b selected, Value becomes a
            // list holding a and b.
            RunUpdateAction(() => Value = SelectedItems.Select(x => x.Id).ToList());
        }

        public ObservableCollection<ListItemChoiceViewModel> SelectedItems
        {
            get => _selectedItems;
            set => SetProperty(ref _selectedItems, value);
        }
    }
}
