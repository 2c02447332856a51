/*
 * Holds the selectable items of one entity group and keeps their controls and selection consistent
 * with the group's mode. Items join through their own constructor and leave on Destroy, and the
 * group subscribes to each item's SelectionChanged. Bulk operations change items through
 * SetSelectionWithoutRaise and then raise the group's SelectionChanged once. Listeners therefore
 * see one notification per bulk change, not one per item.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity.Selection;

public class SelectableDataGroupViewModel : BaseLoggingViewModel, IDestructible
{
    private readonly KeyedObservableCollection<SelectableDataViewModel> _children;
    private bool _isSelected;

    public event EventHandler? SelectionChanged;

    public SelectableDataGroupViewModel(ILogger<SelectableDataGroupViewModel> logger, IUiContext uiContext, string label, EntitySelectionGroupMode selectionMode, int sortOrder) : base(logger, uiContext)
    {
        Label = label;
        SelectionMode = selectionMode;
        SortOrder = sortOrder;
        // The collection is keyed by Id, so TryAdd refuses a second item with the same Id.
        _children = new KeyedObservableCollection<SelectableDataViewModel>(x => x.Id);
        // The group starts selected, but its children start unselected until a bulk call or a
        // change to this flag.
        _isSelected = true;
    }

    public string Label { get; }
    public EntitySelectionGroupMode SelectionMode { get; }
    public int SortOrder { get; }

    public KeyedObservableCollection<SelectableDataViewModel> Children => _children;

    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            if (SetProperty(ref _isSelected, value))
            {
                OnSelectionChanged();
            }
        }
    }

    private void OnSelectionChanged()
    {
        // Pushes the group flag to every child without firing child events, then raises the group
        // event once.
        _children.ForEach(x => x.SetSelectionWithoutRaise(IsSelected));
        SelectionChanged?.Invoke(this, EventArgs.Empty);
    }

    public void AddChild(SelectableDataViewModel child)
    {
        child.SelectionChanged += ChildOnSelectionChanged;
        if (_children.TryAdd(child))
        {
            // In Single mode a lone item shows a check box so it can be unticked, and when a
            // second item arrives both switch to radio buttons. A third or later item goes to the
            // else branch, which also gives RadioButton.
            if (SelectionMode == EntitySelectionGroupMode.Single && _children.Count <= 2)
            {
                switch (_children.Count)
                {
                    case 1:
                        {
                            child.SelectionMode = EntitySelectionMode.CheckBox;
                            break;
                        }
                    case 2:
                        {
                            _children[0].SelectionMode = EntitySelectionMode.RadioButton;
                            child.SelectionMode = EntitySelectionMode.RadioButton;
                            break;
                        }
                }
            }
            else
            {
                child.SelectionMode = SelectionMode.ConvertToItemSelectionMode();
            }
        }
    }

    public void RemoveChild(SelectableDataViewModel child)
    {
        child.SelectionChanged -= ChildOnSelectionChanged;
        if (_children.Remove(child))
        {
            if (SelectionMode == EntitySelectionGroupMode.Single && _children.Count == 1)
            {
                // Dropping back to one item in Single mode restores the check box, while going
                // from three items to two leaves radio buttons.
                _children[0].SelectionMode = EntitySelectionMode.CheckBox;
            }
        }
    }

    public void SelectAll()
    {
        switch (SelectionMode)
        {
            case EntitySelectionGroupMode.Single:
                {
                    _children.ForEach(c => c.SetSelectionWithoutRaise(false));
                    // Single mode selects only the first child in Label order. With no children
                    // nothing is selected, but the event still fires.
                    var first = _children.OrderBy(x => x.Label).FirstOrDefault();
                    first?.SetSelectionWithoutRaise(true);
                    RaiseSelectionChange();
                    break;
                }
            case EntitySelectionGroupMode.Multi:
                {
                    _children.ForEach(c => c.SetSelectionWithoutRaise(true));
                    RaiseSelectionChange();
                    break;
                }
            case EntitySelectionGroupMode.MultiGrouped:
                {
                    IsSelected = true;
                    break;
                }
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public void SelectFirstIfNotSelected()
    {
        // A null selection counts as unselected. Unlike SelectAll, this method raises no
        // SelectionChanged.
        if (_children.All(x => !(x.IsSelected ?? false)))
        {
            var first = _children.OrderBy(x => x.Label).FirstOrDefault();
            first?.SetSelectionWithoutRaise(true);
        }
    }

    public void ClearSelection()
    {
        switch (SelectionMode)
        {
            case EntitySelectionGroupMode.Single:
            case EntitySelectionGroupMode.Multi:
                {
                    _children.ForEach(c => c.SetSelectionWithoutRaise(false));
                    RaiseSelectionChange();
                    break;
                }
            case EntitySelectionGroupMode.MultiGrouped:
                {
                    // MultiGrouped clears through IsSelected, which also clears every child.
                    IsSelected = false;
                    break;
                }
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void ChildOnSelectionChanged(object? sender, EventArgs e)
    {
        // A change to any one item surfaces as a group change, so listeners only need to watch
        // groups.
        RaiseSelectionChange();
    }

    private void RaiseSelectionChange()
    {
        SelectionChanged?.Invoke(this, EventArgs.Empty);
    }

    public void Destroy()
    {
    }
}
