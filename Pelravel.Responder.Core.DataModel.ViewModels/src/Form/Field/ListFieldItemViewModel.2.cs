/*
 * Represents one entry of a list field as a collection of child field view models, with a title,
 * subtitle, position-based label and commands to remove or open the entry. The constructor
 * subscribes to the item's title and subtitle label changes and to the parent list's Items
 * collection, whose order drives the automation ID and the fallback label. Destroy removes all
 * three subscriptions and destroys the nested add-new row. When the item sits in a list section,
 * it also owns an AddNewItemViewModel that is shown after its fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Decorators;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Extensions;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Messages;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class ListFieldItemViewModel : FieldCollectionViewModel<IListFieldItem>, IFormNavigationRoot, ISelectable
{
    private ActionCommand _removeItemCommand;
    private ActionCommand _viewItemCommand;
    private readonly IDynamicLabel _title;
    private readonly IDynamicLabel _subtitle;
    private ListFieldViewModel _listParentVm;

    public ListFieldItemViewModel(IListFieldItem listFieldItem, ListFieldViewModel parent, IFormViewModelContext formViewModelContext) : base(listFieldItem, parent, formViewModelContext)
    {
        _listParentVm = parent;

        _title = listFieldItem.Title;
        _subtitle = listFieldItem.Subtitle;

        NestingLevel = listFieldItem.CalculateNodeNestingLevel();
        if (_title != null)
        {
            _title.ValueChanged += TitleOnValueChanged;
        }

        if (_subtitle != null)
        {
            _subtitle.ValueChanged += SubtitleOnValueChanged;
        }

        // Only items inside a ListSectionViewModel get their own add-new row, which
        // DisplayableContent later yields last.
        if (IsSectionListItem)
        {
            AddNewViewmodel = new AddNewItemViewModel(Context.UiContext.DispatchService, _listParentVm);
        }

        _listParentVm.Items.CollectionChanged += OnParentItemsChanged;
    }

    public override string AutomationId
    {
        get
        {
            // Built from the item's current position: for example, field name "Injuries" at index
            // 2 gives "Injuries-2", and an item not found in Items gives -1.
            return $"{Field.Name}-{_listParentVm.Items.IndexOf(this)}";
        }
    }

    /// <summary>
    /// The order is error info (only for section items), then the child fields, then the add-new
    /// row if one exists.
    /// </summary>
    public override IEnumerable<IFormContentViewModel> DisplayableContent
    {
        get
        {
            if (Parent is ListSectionViewModel)
            {
                yield return ErrorInfo;
            }

            foreach (var field in Fields)
            {
                yield return field;
            }

            if (AddNewViewmodel != null)
            {
                yield return AddNewViewmodel;
            }
        }
    }

    public int NestingLevel { get; }

    public override string Label
    {
        get
        {
            if (!string.IsNullOrEmpty(_title?.Value))
            {
                return _title.Value;
            }

            // With no title text, falls back to the base label plus the 1-based position, so the
            // first item passes 1.
            return string.Format(
                Resources.DataModel_ListItemPlaceholderWithPosition,
                base.Label,
                _listParentVm.Items.IndexOf(this) + 1);
        }
    }

    public string Title => _title?.Value;

    public string Subtitle => _subtitle?.Value;

    public ActionCommand RemoveItemCommand => _removeItemCommand ?? (_removeItemCommand = new ActionCommand(RemoveItem));

    public ActionCommand ViewItemCommand => _viewItemCommand ?? (_viewItemCommand = new ActionCommand(ViewItem));

    public AddNewItemViewModel AddNewViewmodel { get; }

    public bool IsSectionListItem => Parent is ListSectionViewModel;

    public override bool IsVisibleForReadOnly
    {
        get
        {
            if (!IsVisible)
            {
                return false;
            }

            // When empty list items are hidden and no child field would show read-only, the item
            // shows only if the config's error rule allows it.
            if (!Context.ReadOnlyFormConfig.ShowEmptyListItems)
            {
                if (!Fields.Any(x => x.IsVisibleForReadOnly))
                {
                    return Context.ReadOnlyFormConfig.ShowEmptyFieldWithErrors(this);
                }
            }

            return true;
        }
    }

    private void RemoveItem()
    {
        // Items with associations go through a delete dialog instead of being deleted here;
        // otherwise the model item is deleted and the section-removed notification follows.
        if (Field.Associations.ToNonNullList().Any())
        {
            Context.DialogService.OpenListItemDeleteDialog(this);
            return;
        }

        Field.Delete();
        Context.UiContext.RaiseSectionRemoved(this);
    }

    private void ViewItem()
    {
        IsSelected = true;
    }

    public override void CommitToModel()
    {
        throw new NotSupportedException();
    }

    private void TitleOnValueChanged(object sender, EventArgs e)
    {
        RaisePropertyChanged(nameof(Label));
        RaisePropertyChanged(nameof(Title));
    }

    private void SubtitleOnValueChanged(object sender, EventArgs e)
    {
        // The subtitle notification is posted to the UI dispatcher, while the title's is raised
        // directly.
        Context.UiDispatchService.InvokeAsync(() => RaisePropertyChanged(nameof(Subtitle)));
    }

    /// <summary>
    /// Any add, remove or move in the parent list can shift this item's index, so both
    /// index-derived properties are raised again.
    /// </summary>
    private void OnParentItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        RaisePropertyChanged(nameof(AutomationId));
        RaisePropertyChanged(nameof(Label));
    }

    /// <summary>
    /// Unsubscribing matters because the parent's Items event and the label events hold delegates
    /// to this instance, which would keep it alive and notified after removal.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();
        
        AddNewViewmodel?.Destroy();

        if (_title != null)
        {
            _title.ValueChanged -= TitleOnValueChanged;
        }

        if (_subtitle != null)
        {
            _subtitle.ValueChanged -= SubtitleOnValueChanged;
        }

        _listParentVm.Items.CollectionChanged -= OnParentItemsChanged;
    }
}
