/*
 * Presents one search result summary card as a summary section with a fixed id, a localized label,
 * no error, and permanent visibility. Fields yields that card as its only entry. IsSelected raises
 * a change notification only when its value actually changes. Destroy passes the teardown on to
 * the card.
 */
using System.Collections.Generic;
using Pelravel.Responder.App.ViewModels.Search.Properties;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.Fields
{
    public class SummaryCardSectionViewModel : BaseViewModel, ISummarySectionViewModel, IDestructible
    {
        private bool _isSelected;

        public SummaryCardSectionViewModel(SearchResultSummaryCardViewModel summary)
        {
            Summary = summary;
        }

        public string ID => "SummaryCardSectionViewModel";

        public string AutomationId => "SummaryCardSectionViewModel";

        public bool IsVisible => true;

        public bool IsVisibleForReadOnly => true;

        public IBaseDataError? ErrorInfo => null;

        public string Label => Resources.Search_SummaryDetails;

        public SearchResultSummaryCardViewModel Summary { get; }

        public IEnumerable<ISummaryContentViewModel> Fields
        {
            // This is an iterator, so every enumeration yields the same Summary instance again.
            get
            {
                yield return Summary;
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public void Destroy()
        {
            Summary?.Destroy();
        }
    }
}
