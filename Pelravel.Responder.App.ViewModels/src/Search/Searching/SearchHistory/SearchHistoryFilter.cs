/*
 * Holds the search-history filter text that folders and items share; they read SearchText and
 * refilter when FilterChanged fires.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchHistory;

public class SearchHistoryFilter : BaseViewModel
{
    public static SearchHistoryFilter Empty => new();

    private string _searchText;

    public event EventHandler FilterChanged;

    public string SearchText
    {
        get => _searchText;
        set
        {
            // FilterChanged fires only when SetProperty reports a real change, so setting the same
            // text twice raises nothing.
            if (SetProperty(ref _searchText, value))
            {
                OnSearchTextChanged();
            }
        }
    }

    public bool IsFiltering => !string.IsNullOrWhiteSpace(SearchText);

    private void OnSearchTextChanged()
    {
        RaisePropertyChanged(nameof(IsFiltering));
        FilterChanged?.Invoke(this, EventArgs.Empty);
    }
}
