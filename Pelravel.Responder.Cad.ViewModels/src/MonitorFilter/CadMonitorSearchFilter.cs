/*
 * Search text holder that runs the supplied callback synchronously whenever SearchText changes.
 * IsSearching is true only for the duration of that callback.
 */
namespace Pelravel.Responder.Cad.ViewModels.MonitorFilter;

using Infrastructure.ViewModels.MvvmSupport;

public class CadMonitorSearchFilter : ViewModelBase
{
    private readonly Action _onSearching;
    private bool _isSearching;
    private string _searchText;

    public CadMonitorSearchFilter(Action onSearching)
    {
        _onSearching = onSearching;
    }

    public string SearchText
    {
        get => _searchText;

        set
        {
            if (SetProperty(ref _searchText, value))
            {
                OnSearchTextChanged();
                // HasSearchText is derived from SearchText, so its change must be announced by
                // hand; null, empty or whitespace-only text gives false.
                RaisePropertyChanged(nameof(HasSearchText));
            }
        }
    }

    public bool HasSearchText => !string.IsNullOrWhiteSpace(SearchText);

    public bool IsSearching
    {
        get => _isSearching;
        private set => SetProperty(ref _isSearching, value);
    }

    private void OnSearchTextChanged()
    {
        Search();
    }

    private void Search()
    {
        IsSearching = true;

        _onSearching?.Invoke();

        IsSearching = false;
    }
}
