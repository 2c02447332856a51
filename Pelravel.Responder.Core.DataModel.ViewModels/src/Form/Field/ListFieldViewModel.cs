/*
 * Presents a repeatable list field as an ordered collection of entry view models, kept in step
 * with the model's Contents and matched by ID. RefreshItems creates view models for new model
 * items and destroys those whose items are gone; it runs from the constructor unless
 * createChildFields is false, and again on every field value change. Editability and the required
 * marker flow down from the list to every entry, both when an entry is created and whenever the
 * list's visual state changes. Adding an entry goes through the model first, then selects the
 * matching entry view model and announces it.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    using System;
    using System.Linq;
    using System.Windows.Input;
    using Decorators;
    using Extensions;
    using Microsoft.Extensions.Logging;
    using Pelravel.Responder.Core.DataModel.Services.Form.Field;
    using Pelravel.Responder.Core.DataModel.ViewModels.Form.Messages;
    using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
    using Pelravel.Responder.Infrastructure.ViewModels.Logging;
    using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
    using Pelravel.Responder.Infrastructure.Util.Collections;
    using Pelravel.Responder.Infrastructure.Util.Extensions;
    using Properties;

    public class ListFieldViewModel : BaseFieldViewModel<IListField>, IFieldCollectionViewModel, IHasFieldSeparator, IListFieldViewModel
    {
        private readonly CompoundFieldSeparator _separator;
        private readonly OrderedObservableCollection<ListFieldItemViewModel> _items;
        private LoggingActionCommand _addNewCommand;
        private LoggingActionCommand<IListFieldItemType> _addNewChoiceCommand;

        public ListFieldViewModel(
            IListField field,
            ILogger<ListFieldViewModel> logger,
            ICompositeNodeViewModel parentViewModel,
            IFormViewModelContext formViewModelContext,
            bool createChildFields = true)
            : base(field, logger, parentViewModel, formViewModelContext)
        {
            // Keying by ID lets RefreshItems match model items to existing view models and lets
            // AddNew look up the entry built for a new model item.
            _items = new OrderedObservableCollection<ListFieldItemViewModel>(formViewModelContext.LoggerFactory.CreateLogger<OrderedObservableCollection<ListFieldItemViewModel>>(), x => x.ID);

            // Init is called after construction is complete and child visual state is updated
            if (createChildFields)
            {
                // When createChildFields is false the list starts empty and is first filled by the
                // next field value change or by a derived class calling RefreshItems.
                RefreshItems();
            }

            _separator = new CompoundFieldSeparator(field);
            _separator.RegisterPropertyChangeEvent(nameof(CompoundFieldSeparator.IsVisible), IsVisibleChanged);
            Field.ItemLabel.ValueChanged += OnItemLabelChanged;
        }

        protected IFieldViewModelFactory FieldViewModelFactory => Context.FieldViewModelFactory;

        public System.Collections.Generic.IReadOnlyList<IListFieldItemType> ItemTypes => Field.ItemTypes?.Types?.Value;

        /// <summary>
        /// This is false when ItemTypes or its value is null, as well as when there is at most one
        /// type.
        /// </summary>
        public bool HasMultipleItemTypes => ItemTypes is { Count: > 1 };

        public OrderedObservableCollection<ListFieldItemViewModel> Items => _items;

        public bool HasItems => Items.Count > 0;

        /// <summary>
        /// Indicates that this list has is visible for read only. For lists with only invisible contents,
        /// read only display will be empty, so we need to exclude this case.
        /// </summary>
        public override bool IsVisibleForReadOnly
        {
            get
            {
                // Same rule as for entries: a hidden list is never shown read-only, and a visible
                // list with no read-only-visible entry shows only if empty lists are configured to
                // show or ShowEmptyFieldWithErrors allows it.
                if (IsVisible)
                {
                    if (!Context.ReadOnlyFormConfig.ShowEmptyLists
                        && !Fields.Any(x => x.IsVisibleForReadOnly))
                    {
                        return Context.ReadOnlyFormConfig.ShowEmptyFieldWithErrors(this);
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The count is read at access time; RefreshItems raises Label, so a list growing from 2 to
        /// 3 entries updates its text.
        /// </summary>
        public override string Label => string.Format(Resources.DataModel_ListWithCountLabel, base.Label, Items.Count);

        /// <summary>
        /// Command to add a new item to the list
        /// </summary>
        public ICommand AddNewCommand => _addNewCommand ?? (_addNewCommand =
            CreateCommand(UserAction.AddItemToList, _ => AddNew()));

        public ICommand AddNewChoiceCommand => _addNewChoiceCommand ?? (_addNewChoiceCommand =
            CreateCommand<IListFieldItemType>(UserAction.AddItemToList, AddNew));

        /// <summary>
        /// The text for the add new item button
        /// </summary>
        public string AddNewItemLabel => string.Format(Resources.DataModel_AddNew, Field.ItemLabel.Value.ToLowerInvariant());

        public bool IsSeparatorVisible => _separator.IsVisible;

        /// <summary>
        /// A fresh list is built on every call, so callers get a snapshot that does not follow
        /// later changes to Items.
        /// </summary>
        public System.Collections.Generic.IList<IBaseFieldViewModel> Fields => Items.OfType<IBaseFieldViewModel>().ToList();

        public System.Collections.Generic.IEnumerable<IFormContentViewModel> DisplayableContent => Items;

        public override void Init()
        {
            base.Init();
            _items.ForEach(x => x.Init());
        }

        protected override void OnFieldValueChanged()
        {
            base.OnFieldValueChanged();
            RefreshItems();
        }

        protected override void OnVisualStateChanged()
        {
            base.OnVisualStateChanged();
            // The null check covers a call that arrives before the constructor has assigned
            // _items.
            _items?.ForEach(x =>
            {
                x.IsEditable = IsEditable;
                x.ShowRequired = ShowRequired;
            });
        }

        protected void RefreshItems()
        {
            // Model contents are matched to existing view models by ID; new items are built
            // through CreateItemViewModel and vanished ones are passed to DestroyItem.
            _items?.CreateUpdateRemove(
                  Field.Contents,
                  item => item.ID,
                  CreateItemViewModel,
                  null,
                  DestroyItem);
            // Label, HasItems and read-only visibility all depend on the entries, so they are
            // raised after every refresh.
            RaisePropertyChanged(nameof(Label));
            RaisePropertyChanged(nameof(HasItems));
            RaisePropertyChanged(nameof(IsVisibleForReadOnly));
        }

        protected ListFieldItemViewModel CreateItemViewModel(IListFieldItem item)
        {
            var viewModel = FieldViewModelFactory.CreateListFieldItemViewModel(item, this, Context);
            // State is copied before Init, so the entry initialises with the list's current
            // editability and required marker.
            viewModel.IsEditable = IsEditable;
            viewModel.ShowRequired = ShowRequired;
            viewModel.Init();
            return viewModel;
        }

        private void AddNew()
        {
            // With no item types configured, this passes null to the model's AddNewItem.
            AddNew(ItemTypes?.FirstOrDefault());
        }

        /// <summary>
        /// This raises the SectionAdded event to notify other view models that a new item has been created.
        /// </summary>
        protected virtual void AddNew(IListFieldItemType itemType)
        {
            var newItem = Field.AddNewItem(itemType);
            // The new entry is selected and SectionAdded is raised only when the new model item
            // has an ID and its view model is already in Items; otherwise nothing is selected or
            // announced.
            if (newItem?.ID != null)
            {
                if (Items?.ContainsKey(newItem.ID) == true)
                {
                    Items[newItem.ID].IsSelected = true;
                    Context.UiContext.RaiseSectionAdded(this, newItem.ID);
                }
            }
        }

        public override void CommitToModel()
        {
            Items?.ForEach(x => x.CommitToModel());
        }

        private void DestroyItem(ListFieldItemViewModel item)
        {
            item.Destroy();
        }

        public override void Destroy()
        {
            base.Destroy();
            _items?.ForEach(DestroyItem);
            _separator.RemovePropertyChangeEvent(nameof(CompoundFieldSeparator.IsVisible), IsVisibleChanged);
            _separator.Destroy();
            Field.ItemLabel.ValueChanged -= OnItemLabelChanged;
        }

        private void IsVisibleChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(IsSeparatorVisible));
        }

        private void OnItemLabelChanged(object sender, EventArgs e)
        {
            // Raised through the UI dispatch service; AddNewItemLabel lowercases the item label,
            // so an item label of Patient yields patient in the button text.
            Context.UiDispatchService.InvokeAsync(() => RaisePropertyChanged(nameof(AddNewItemLabel)));
        }
    }
}
