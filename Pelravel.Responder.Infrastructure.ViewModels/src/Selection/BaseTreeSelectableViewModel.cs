/*
 * Base for tree nodes with three-state selection, where null is the third state. Setting
 * IsSelected runs the subclass hook and then raises IsSelectedChanged, but only when the value
 * actually changes. UpdateIsSelectedWithoutEvent changes the value and runs the hook without
 * raising that event.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Selection;

public abstract class BaseTreeSelectableViewModel : BaseViewModel
{
    private bool? _isSelected;
    
    protected abstract void OnIsSelectedChanged();

    public event EventHandler? IsSelectedChanged;

    protected BaseTreeSelectableViewModel(string label, bool? isInitiallySelected)
    {
        _isSelected = isInitiallySelected;
        Label = label;
    }

    public string Label { get; }
    
    public bool? IsSelected
    {
        get => _isSelected;
        set
        {
            if (SetProperty(ref _isSelected, value))
            {
                OnIsSelectedChanged();

                FireIsSelectedChanged();
            }
        }
    }

    /// <summary>
    /// Runs the hook even when the value is unchanged, unlike the setter; only IsSelectedChanged is
    /// skipped.
    /// </summary>
    protected void UpdateIsSelectedWithoutEvent(bool? isSelected)
    {
        SetProperty(ref _isSelected, isSelected, nameof(IsSelected));
        OnIsSelectedChanged();
    }
    
    protected void FireIsSelectedChanged() => IsSelectedChanged?.Invoke(this, EventArgs.Empty);
}
