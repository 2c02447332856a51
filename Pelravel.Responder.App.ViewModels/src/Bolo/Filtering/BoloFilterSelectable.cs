/*
 * Selectable filter options that behave like radio buttons. When an option is chosen it runs its
 * selection action with its value. The UI cannot directly clear an option's selection. Code can
 * set the selection state directly without triggering the action.
 */
using System.Collections.Generic;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Bolo.Filtering;

public class BoloFilterSelectable<T> : BoloFilterSelectable
{
    private readonly Action<T> _selectionAction;

    public BoloFilterSelectable(
        string label,
        T value,
        Action<T> selectionAction,
        bool isSelected = false) : base(label, isSelected)
    {
        Value = value;
        _selectionAction = selectionAction;
    }

    public T Value { get; }

    protected override void OnSelected()
    {
        // Runs the action with this option's value; it may be null, in which case nothing runs.
        _selectionAction?.Invoke(Value);
    }

    public void UpdateIsSelectedIfValuesMatch(T value)
    {
        UpdateIsSelectedWithoutRaise(EqualityComparer<T>.Default.Equals(Value, value));
    }
}

public abstract class BoloFilterSelectable : BaseViewModel
{
    private bool _isSelected;

    protected BoloFilterSelectable(string label, bool isSelected = false)
    {
        Label = label;
        _isSelected = isSelected;
    }

    public string Label { get; }

    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            // A request to deselect is refused. The stored value stays unchanged, and the
            // notification makes the bound control read back the current state.
            if (!value)
            {
                RaisePropertyChanged();

                return;
            }

            // OnSelected runs only on a change from false to true, so picking an already selected
            // option does nothing.
            if (SetProperty(ref _isSelected, true))
            {
                OnSelected();
            }
        }
    }

    protected virtual void OnSelected()
    {
    }

    /// <summary>
    /// Writes the state without calling OnSelected, so the selection action does not run again when
    /// code syncs the options.
    /// </summary>
    public void UpdateIsSelectedWithoutRaise(bool isSelected)
    {
        SetProperty(ref _isSelected, isSelected, nameof(IsSelected));
    }
}
