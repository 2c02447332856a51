/*
 * Selectable item view models: the non-generic class holds a label plus selected and enabled
 * flags, and the generic subclass adds a read-only Value of any type. Setting IsSelected goes
 * through TrackProperty and raises IsSelectedChanged only when TrackProperty returns true.
 * UpdateIsSelectedWithoutEvent writes the same field without raising that event.
 */
using System;

namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

public class SelectableViewModel<T> : SelectableViewModel
{
    #region Constructors

    public SelectableViewModel(string title, T value, bool isSelected = false, bool isEnabled = true)
        : base(title, isSelected, isEnabled)
    {
        Value = value;
    }

    #endregion
    
    public T Value { get; }
}

public class SelectableViewModel : TrackableViewModelBase, ISelectable
{
    #region IsSelected (ISelectable Implementation)

    private bool _isSelected;

    public event EventHandler IsSelectedChanged;
    #endregion

    #region IsEnabled (ISelectable Implementation)

    private bool _isEnabled;
    #endregion

    #region Constructors

    public SelectableViewModel(string label, bool isSelected = false, bool isEnabled = true)
    {
        Label = label;
        // The constructor writes the backing fields directly, so the initial state raises neither
        // a property notification nor IsSelectedChanged.
        _isSelected = isSelected;
        _isEnabled = isEnabled;
    }

    #endregion

    #region Properties
    public string Label { get; }

    #endregion
    
    #region CanSelect (ISelectable Implementation)
    
    /// <summary>
    /// Always true here; subclasses can override it to refuse selection.
    /// </summary>
    public virtual bool CanSelect => true;
    #endregion

    #region IsSelected (ISelectable Implementation)

    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            if (TrackProperty(ref _isSelected, value)) 
                IsSelectedChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    #endregion

    #region IsEnabled (ISelectable Implementation)

    public bool IsEnabled
    {
        get => _isEnabled;
        set => SetProperty(ref _isEnabled, value);
    }

    #endregion

    #region Methods

        /// <summary>
        /// Updates the <see cref="IsSelected"/> property without publishing an event, useful if you know the source of property changes is already signalling a state update
        /// </summary>
    public void UpdateIsSelectedWithoutEvent(bool isSelected)
    {
        // The result of TrackProperty is ignored, so IsSelectedChanged is never raised from this
        // method.
        TrackProperty(ref _isSelected, isSelected);
    }

    #endregion
}
