/*
 * Holds the monitor's search text and invokes the supplied callback synchronously each time the
 * text changes, setting IsSearching for the duration of the callback.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Cad.Monitor.Filter;

public class CadMonitorSearchFilter(Action onSearching) : BaseViewModel, IDestructible
{
    private Action? _onSearching = onSearching;

    private bool _isSearching;
    private string? _searchText;

    public string? SearchText
    {
        get => _searchText;
        set
        {
            // HasSearchText is derived, so its change notice is raised here after the callback has
            // run.
            if (SetProperty(ref _searchText, value))
            {
                OnSearchTextChanged();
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

    /// <summary>
    /// Dropping the callback stops later text changes from reaching the owner, while the text
    /// itself can still be set.
    /// </summary>
    public void Destroy()
    {
        _onSearching = null;
    }
}
