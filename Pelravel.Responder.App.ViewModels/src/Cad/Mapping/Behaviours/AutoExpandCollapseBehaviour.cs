/*
 * Remembers whether the panel was open when it was collapsed automatically, so AutoExpand reopens
 * it only if it was open then and IsExpanded has not been set since; any change through the setter
 * clears that memory.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Cad.Mapping.Behaviours;

public class AutoExpandCollapseBehaviour : BaseViewModel
{
    private bool _isExpanded;
    private bool _autoExpand;

    public AutoExpandCollapseBehaviour(bool isExpanded = true)
    {
        IsExpanded = isExpanded;
    }

    public bool IsExpanded
    {
        get => _isExpanded;
        set
        {
            if (SetProperty(ref _isExpanded, value))
                _autoExpand = false;
        }
    }
    public void AutoCollapse()
    {
        _autoExpand = IsExpanded;
        SetIsExpanded(false);
    }

    public void AutoExpand()
    {
        if (_autoExpand)
        {
            SetIsExpanded(true);
            _autoExpand = false;
        }
    }

    private void SetIsExpanded(bool value)
    {
        // Writes the field directly so an automatic change does not clear _autoExpand the way the
        // public setter does.
        SetProperty(ref _isExpanded, value, nameof(IsExpanded));
    }
}
