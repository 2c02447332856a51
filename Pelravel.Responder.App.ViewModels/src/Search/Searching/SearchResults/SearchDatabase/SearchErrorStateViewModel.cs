/*
 * Error row shown in place of all results when the search could not be submitted. ErrorMessage is
 * copied from the search on each UpdateStateFromSearch. RetryCommand is created once on first read
 * and invokes the retry action the owner supplied.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.App.Services.Search.Models;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults.SearchDatabase 
{
    public class SearchErrorStateViewModel : ViewModelBase 
    {
        private ActionCommand _retryCommand;
        private readonly Action _retryAction;
        private string _errorMessage;

        public SearchErrorStateViewModel(Action retryAction)
        {
            _retryAction = retryAction;
        }

        /// <summary>
        /// Has no setter and stays null for this row.
        /// </summary>
        public SearchDatabaseGroupViewModel Group { get; } = null;
        public ActionCommand RetryCommand => _retryCommand ?? (_retryCommand = new ActionCommand(Retry));
        public string ErrorMessage 
        {
            get => _errorMessage;
            private set => SetProperty(ref _errorMessage, value);
        }

        public void UpdateStateFromSearch(ISearch search)
        {
            ErrorMessage = search.ErrorMessage;
        }

        private void Retry()
        {
            _retryAction?.Invoke();
        }
    }
}
