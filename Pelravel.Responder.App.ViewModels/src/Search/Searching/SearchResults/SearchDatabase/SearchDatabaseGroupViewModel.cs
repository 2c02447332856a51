/*
 * Holds one result category and its searching flag, shared between the category row and every
 * database row of that category. The IsSearching setter raises StateChanged only when SetProperty
 * reports a change, so database rows recompute their state only on real transitions. Label picks
 * the RMS text for Rms and the state/federal text for any other category.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.ViewModels.Search.Properties;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults.SearchDatabase 
{
    public class SearchDatabaseGroupViewModel : ViewModelBase 
    {
        private bool _isSearching;
        public event EventHandler StateChanged;

        public SearchDatabaseGroupViewModel(SearchDatabaseCategory category) 
        {
            Category = category;
        }

        public SearchDatabaseCategory Category { get; }
        public bool IsRms => Category == SearchDatabaseCategory.Rms;
        public string Label => IsRms ? Resources.Search_RMS : Resources.Search_StateFederal;
        public bool IsSearching 
        {
            get => _isSearching;
            set 
            {
                if (SetProperty(ref _isSearching, value)) 
                {
                    StateChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
    }
}
