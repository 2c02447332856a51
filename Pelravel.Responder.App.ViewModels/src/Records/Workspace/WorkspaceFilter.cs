/*
 * Holds the workspace search text, announces each real change of it, and exposes whether a
 * non-blank search is active.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Workspace;

public class WorkspaceFilter : BaseViewModel
{
    public event EventHandler? FilterChanged;

    private string _searchText = string.Empty;

    public string SearchText
    {
        get => _searchText;
        set
        {
            // SetProperty reports a change only when the value differs, so assigning the same text
            // raises neither notification nor FilterChanged.
            if (SetProperty(ref _searchText, value, nameof(SearchText)))
            {
                OnSearchTextChanged();
            }
        }
    }

    public bool IsFiltering
    {
        // Whitespace-only text counts as not filtering; for example, "  " gives false.
        get { return !string.IsNullOrWhiteSpace(SearchText); }
    }

    private void OnSearchTextChanged()
    {
        // IsFiltering is derived from SearchText, so its change notice has to be raised here by
        // hand.
        RaisePropertyChanged(nameof(IsFiltering));
        FilterChanged?.Invoke(this, EventArgs.Empty);
    }
}
