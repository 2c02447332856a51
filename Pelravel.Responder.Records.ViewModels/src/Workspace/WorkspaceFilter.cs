/*
 * Holds the workspace search text and calls a supplied callback whenever the text actually
 * changes, so owners can re-run their filters. IsFiltering is true when the text is not null,
 * empty or whitespace. After Destroy drops the callback, text changes only raise property
 * notifications.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Records.ViewModels.Workspace
{
    public class WorkspaceFilter : ViewModelBase, IDestructible
    {
        private Action _filterAction;
        private string _searchText;

        public WorkspaceFilter(Action filterAction)
        {
            _filterAction = filterAction;
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                // Setting the same text again returns false here, so the callback does not run.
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
            _filterAction?.Invoke();
        }
        
        public void Destroy()
        {
            _filterAction = null;
        }
    }
}
