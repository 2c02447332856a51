/*
 * Presents a list field as an ordered collection of ListFieldItemViewModel objects keyed by ID,
 * kept in step with the model's contents whenever the field value changes. Item view models are
 * created with the list's current IsEditable and ShowRequired. Later visual-state changes are
 * pushed down to the items, and items are destroyed when removed or when the list is destroyed.
 * The list also exposes the add-new command and label shared with the rows, a label carrying the
 * item count, and separator visibility relayed from a CompoundFieldSeparator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Decorators;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Messages;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using Pelravel.Responder.Core.LocationServices;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.AutoCompleteBox;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class ListFieldViewModel : BaseFieldViewModel<IListField>, IHasFieldSeparator, IFieldCollectionViewModel
{
    private readonly CompoundFieldSeparator _separator;
    private readonly OrderedObservableCollection<ListFieldItemViewModel> _items;

    public ListFieldViewModel(IListField field, ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext) : base(field, parentViewModel, formViewModelContext)
    {
        // Items are keyed by ID, which lets RefreshItems match view models to model contents and
        // lets AddNew look an item up by ID.
        _items = new OrderedObservableCollection<ListFieldItemViewModel>(formViewModelContext.LoggerFactory.CreateLogger<OrderedObservableCollection<ListFieldItemViewModel>>(), x => x.ID);
        // Runs after _items exists, because RefreshItems skips syncing when the collection is
        // null.
        RefreshItems();
        _separator = new CompoundFieldSeparator(field);
        _separator.RegisterPropertyChangeEvent(nameof(CompoundFieldSeparator.IsVisible), IsVisibleChanged);
        Field.ItemLabel.ValueChanged += OnItemLabelChanged;
    }

    protected IFieldViewModelFactory FieldViewModelFactory => Context.FieldViewModelFactory;

    public OrderedObservableCollection<ListFieldItemViewModel> Items
    {
        get
        {
            return _items;
        }
    }

    public bool HasItems
    {
        get
        {
            return Items.Count > 0;
        }
    }

    public override bool IsVisibleForReadOnly
    {
        get
        {
            if (!IsVisible)
            {
                return false;
            }

            // When empty lists are hidden and no item would show read-only, visibility falls back
            // to the config's error rule for this list.
            if (!Context.ReadOnlyFormConfig.ShowEmptyLists)
            {
                if (!Fields.Any(x => x.IsVisibleForReadOnly))
                {
                    return Context.ReadOnlyFormConfig.ShowEmptyFieldWithErrors(this);
                }
            }

            return true;
        }
    }

    /// <summary>
    /// The base label formatted with the item count; for example, three items pass 3.
    /// </summary>
    public override string Label => string.Format(Resources.DataModel_ListWithCountLabel, base.Label, Items.Count);

    private ActionCommand _addNewCommand;
    public ActionCommand AddNewCommand => _addNewCommand ?? (_addNewCommand = new ActionCommand(AddNew));

    /// <summary>
    /// The model's item label is lower-cased before it goes into the add-new text.
    /// </summary>
    public string AddNewItemLabel => string.Format(Resources.DataModel_AddNew, Field.ItemLabel.Value.ToLowerInvariant());

    public bool IsSeparatorVisible => _separator.IsVisible;

    public IList<IBaseFieldViewModel> Fields => Items.OfType<IBaseFieldViewModel>().ToList();

    public IEnumerable<IFormContentViewModel> DisplayableContent => Items;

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
      _items?.ForEach(x =>
      {
        x.IsEditable = IsEditable;
        x.ShowRequired = ShowRequired;
      });
    }

    private void RefreshItems()
    {
      // Matches view models to Field.Contents by ID. Missing ones are created through
      // CreateItemViewModel, ones whose model item is gone are destroyed, and the update callback
      // is null.
      _items?.CreateUpdateRemove(Field.Contents, x => x.ID, CreateItemViewModel, null, DestroyItem);

      // Count, emptiness and read-only visibility all depend on the item set, so they are raised
      // again after every sync.
      RaisePropertyChanged(nameof(Label));
      RaisePropertyChanged(nameof(HasItems));
      RaisePropertyChanged(nameof(IsVisibleForReadOnly));
    }

    /// <summary>
    /// Copies the list's edit and required state before Init, so the new item starts consistent
    /// with its siblings.
    /// </summary>
    protected ListFieldItemViewModel CreateItemViewModel(IListFieldItem item)
    {
      var listItem = FieldViewModelFactory.CreateListFieldItemViewModel(item, this, Context);
      listItem.IsEditable = IsEditable;
      listItem.ShowRequired = ShowRequired;
      listItem.Init();
      return listItem;
    }

    protected virtual void AddNew()
    {
        IListFieldItem fieldItem = Field.AddNewItem();
        // Selection and the section-added notification happen only when the new model item has an
        // ID and Items already holds a view model for it; otherwise nothing more is done.
        if (fieldItem != null && fieldItem.ID != null)
        {
            if (Items?.ContainsKey(fieldItem.ID) == true)
            {
                Items[fieldItem.ID].IsSelected = true;
                Context.UiContext.RaiseSectionAdded(this, fieldItem.ID);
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
        Items?.ForEach(DestroyItem);

        _separator.RemovePropertyChangeEvent(nameof(CompoundFieldSeparator.IsVisible), IsVisibleChanged);
        _separator.Destroy();
        Field.ItemLabel.ValueChanged -= OnItemLabelChanged;
    }

    private void IsVisibleChanged(object sender, PropertyChangedEventArgs e)
    {
        RaisePropertyChanged(nameof(IsSeparatorVisible));
    }

    private void OnItemLabelChanged(object sender, EventArgs e)
    {
        Context.UiDispatchService.InvokeAsync(() => RaisePropertyChanged(nameof(AddNewItemLabel)));
    }
}
