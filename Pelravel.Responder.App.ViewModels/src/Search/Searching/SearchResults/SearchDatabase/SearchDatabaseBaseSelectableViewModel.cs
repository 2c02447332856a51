/*
 * Base for list items that can be checked or unchecked. Setting IsSelected raises change
 * notification, and only when the value actually changes does it call OnIsSelectedChanged so
 * subclasses can react.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults.SearchDatabase;

/// <summary>
/// View model that can be checked/unchecked in a selection list
/// </summary>
public class SearchDatabaseBaseSelectableViewModel : BaseLoggingViewModel
{
    private bool _isSelected;

    public SearchDatabaseBaseSelectableViewModel(ILogger<SearchDatabaseBaseSelectableViewModel> logger, IUiContext uiContext) : base(logger, uiContext)
    {
    }

    /// <summary>
    /// Set to true to add this database to a search.
    /// </summary>
    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            if (SetProperty(ref _isSelected, value))
            {
                OnIsSelectedChanged();
            }
        }
    }

    /// <summary>
    /// Empty by default; it is not called when the same value is set again.
    /// </summary>
    protected virtual void OnIsSelectedChanged()
    {
    }
}
