/*
 * Represents one selectable record in a group. The base class holds the id, label, selection flag
 * and control mode. It joins its group in the constructor, where the group assigns SelectionMode,
 * and leaves the group in Destroy. The generic class adds a model and computes the label from it.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity.Selection;

public class SelectableDataViewModel<T> : SelectableDataViewModel
{
    private Func<T?, object?>? _labelExtractor;
    private T? _model;

    protected SelectableDataViewModel(ILogger<SelectableDataViewModel<T>> logger, IUiContext uiContext, string id, SelectableDataGroupViewModel group, T? model, Func<T?, object?>? labelExtractor) : base(logger, uiContext, id, group)
    {
        _labelExtractor = labelExtractor;
        // Runs after the base constructor, so the item is already in its group before Model and
        // Label are set.
        Refresh(model);
    }

    public T? Model
    {
        get => _model;
        private set => SetProperty(ref _model, value);
    }

    public void Refresh(T? model)
    {
        Model = model;
        // With no extractor, or after Destroy has cleared it, Label becomes null.
        Label = _labelExtractor?.Invoke(Model);
    }

    public override void Destroy()
    {
        _labelExtractor = null;
        base.Destroy();
    }
}

public class SelectableDataViewModel : BaseLoggingViewModel, IDestructible
{
    private EntitySelectionMode _selectionMode;
    private object? _label;
    private bool _isReadOnly;
    /// <summary>
    /// Items count as optional unless a caller sets this to false.
    /// </summary>
    private bool _isOptional = true;
    private bool? _isSelected;

    public event EventHandler? SelectionChanged;

    protected SelectableDataViewModel(ILogger<SelectableDataViewModel> logger, IUiContext uiContext, string id, SelectableDataGroupViewModel group) : base(logger, uiContext)
    {
        Id = id;
        Group = group;
        _isSelected = false;
        Group?.AddChild(this);
    }

    public string Id { get; }
    public SelectableDataGroupViewModel Group { get; }
    public int GroupSortOrder => Group.SortOrder;

    public EntitySelectionMode SelectionMode
    {
        get => _selectionMode;
        // The setter is internal because the group sets this as items join or leave.
        internal set => SetProperty(ref _selectionMode, value);
    }

    public object? Label
    {
        get => _label;
        set => SetProperty(ref _label, value);
    }

    public bool IsReadOnly
    {
        get => _isReadOnly;
        set => SetProperty(ref _isReadOnly, value);
    }

    public bool IsOptional
    {
        get => _isOptional;
        set => SetProperty(ref _isOptional, value);
    }

    public bool? IsSelected
    {
        get => _isSelected;
        set
        {
            if (SetProperty(ref _isSelected, value))
            {
                // Fires only on an actual change, and the group forwards it as its own
                // SelectionChanged.
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public void SetSelectionWithoutRaise(bool value)
    {
        // Bulk path used by the group: the property still updates through SetProperty under the
        // IsSelected name, but SelectionChanged is skipped.
        SetProperty(ref _isSelected, value, nameof(IsSelected));
    }

    public virtual void Destroy()
    {
        Group?.RemoveChild(this);
    }
}
