/*
 * Base for dialogs that pick several values of T. When shown, it reads the initially selected
 * values from the navigation parameters and builds one SelectableViewModel for each entry of
 * AllItems. Toggling an item recomputes the tri-state AllItemsSelected and refreshes
 * ConfirmCommand, while setting AllItemsSelected pushes the choice down to the enabled items.
 * Confirm hands the selected values to ConfirmPressed and then closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Dialogs;

public abstract class BaseMultiSelectionDialogViewModel<T> : BaseDialogViewModel
{
    private ICollection<SelectableViewModel<T>> _items;
    public const string InitialItemsSelectedParam = "InitialItemsSelectedParam";
    private ActionCommand _confirmCommand;
    /// <summary>
    /// True when every item is selected, false when none is, and null for a partial selection.
    /// </summary>
    private bool? _allItemsSelected;

    protected abstract string ItemLabel(T value);

    public abstract bool ShowAll { get; }
    public abstract string AllLabel { get; }
    protected abstract IEnumerable<T> AllItems { get; }

    protected abstract void ConfirmPressed(IEnumerable<T> selectedItems);

    protected BaseMultiSelectionDialogViewModel(string title, ILogger<BaseDialogViewModel> logger) : base(logger, null)
    {
        Title = title;
    }

    public ActionCommand ConfirmCommand =>
        _confirmCommand ??= new ActionCommand(Confirm, CanConfirm);

    public override void OnShown(NavigationParameters p)
    {
        base.OnShown(p);

        var items = p.Get<IEnumerable<T>>(InitialItemsSelectedParam);

        UpdateItems(items);
    }

    public ICollection<SelectableViewModel<T>> Items
    {
        get => _items;
        set => SetProperty(ref _items, value);
    }

    public bool? AllItemsSelected
    {
        get => _allItemsSelected;
        set => SetAllItemsSelected(value);
    }

    private void SetAllItemsSelected(bool? value)
    {
        if (SetProperty(ref _allItemsSelected, value, nameof(AllItemsSelected)))
        {
            OnAllItemsSelectedChanged();
        }
    }

    private void OnAllItemsSelectedChanged()
    {
        // A null value changes no item. True or false applies only to enabled items, so disabled
        // ones keep their state, and ConfirmCommand is refreshed explicitly afterwards.
        switch (AllItemsSelected)
        {
            case true:
                Items.Where(x => x.IsEnabled).ForEach(x => x.UpdateIsSelectedWithoutEvent(true));
                break;
            case false:
                Items.Where(x => x.IsEnabled).ForEach(x => x.UpdateIsSelectedWithoutEvent(false));
                break;
        }

        ConfirmCommand.RaiseCanExecuteChanged();
    }

    protected virtual bool CanConfirm()
    {
        // With an empty Items list, Any returns false, so Confirm stays disabled.
        return Items.Any(x => x.HasPropertyChanges());
    }

    protected virtual bool IsEnabled(T value)
    {
        return true;
    }
    
    protected void UpdateItems(IEnumerable<T> selectedItems = null, bool setSelectedUsingProperty = false)
    {
        // Matching is by label, not by item equality: an initial selection labelled "North"
        // preselects every entry of AllItems with that label. The label query is deferred, so it
        // is enumerated again for each item.
        var nonNullSelected = selectedItems.ToNonNull().Select(ItemLabel);
        Items = AllItems.ToNonNull().Select(item =>
        {
            var isDefaultSelected = nonNullSelected.Contains(ItemLabel(item));
            var isEnabled = IsEnabled(item);

            SelectableViewModel<T> output;

            // On this path the item starts unselected and enabled, and its state is then applied
            // through the setters; on the other path the constructor receives the state directly.
            if (setSelectedUsingProperty)
            {
                output = new SelectableViewModel<T>(ItemLabel(item), item, false, true);
                output.IsSelected = isDefaultSelected;
                output.IsEnabled = isEnabled;
            }
            else
            {
                output = new SelectableViewModel<T>(ItemLabel(item), item, isDefaultSelected, isEnabled);
            }

            // The handler is subscribed only after the initial state is applied, so building the
            // list never triggers AreaOnIsSelectedChanged.
            output.IsSelectedChanged += AreaOnIsSelectedChanged;

            return output;
        }).ToList();
    }

    private void AreaOnIsSelectedChanged(object sender, EventArgs e)
    {
        UpdateAllAreasValue();
        ConfirmCommand.RaiseCanExecuteChanged();
    }

    private void UpdateAllAreasValue()
    {
        // Counts all items, enabled or not. With five items, 0 selected gives false, 5 gives true
        // and 2 gives null. An empty list matches case 0 first and gives false.
        var selectedCount = Items.Count(x => x.IsSelected);

        switch (selectedCount)
        {
            case 0:
                UpdateAllItemsWithoutSelection(false);
                break;
            case var _ when selectedCount == Items.Count:
                UpdateAllItemsWithoutSelection(true);
                break;
            default:
                UpdateAllItemsWithoutSelection(null);
                break;
        }
    }

    private void UpdateAllItemsWithoutSelection(bool? value)
    {
        // Writes the field and raises the notification without using the setter, so
        // OnAllItemsSelectedChanged does not run and re-apply the selection to every item.
        if (!Equals(_allItemsSelected, value))
        {
            _allItemsSelected = value;
            RaisePropertyChanged(nameof(AllItemsSelected));
        }
    }

    private void Confirm()
    {
        // The selection is handed over as an unevaluated query, so it reflects Items at the moment
        // ConfirmPressed enumerates it.
        ConfirmPressed(
            Items.Where(x => x.IsSelected)
                .Select(y => y.Value));

        Close();
    }
}
