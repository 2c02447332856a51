/*
 * Holds one sort choice for a list, pairing a label with the property name and direction it sorts
 * by. Selecting it raises IsSelectedChanged so an owner can react, while
 * UpdateSelectedWithoutRaise changes selection silently, and ToSortDescription turns the choice
 * into a sort description.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;

namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

public class SortByViewModel : BaseViewModel
{
    private bool _isSelected;

    public SortByViewModel(string groupName, string label, string propertyName, SortDirection direction)
    {
        GroupByName = groupName;
        Label = label;
        PropertyName = propertyName;
        Direction = direction;
    }

    public string Label { get; }
    public string PropertyName { get; }
    public SortDirection Direction { get; }

    public string GroupByName { get; init; }

    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            // The event fires only when the value actually changes to true, so deselecting, or
            // setting true twice, never notifies listeners.
            if (SetProperty(ref _isSelected, value) && value)
            {
                IsSelectedChanged?.Invoke(this, this);
            }
        }
    }

    public event EventHandler<SortByViewModel> IsSelectedChanged;

    public void UpdateSelectedWithoutRaise(bool value)
    {
        // Uses the same field and IsSelected property name as the setter but never raises
        // IsSelectedChanged, even when the value becomes true.
        SetProperty(ref _isSelected, value, nameof(IsSelected));
    }

    public SortDescription ToSortDescription()
    {
        return new SortDescription(PropertyName, Direction);
    }
}
