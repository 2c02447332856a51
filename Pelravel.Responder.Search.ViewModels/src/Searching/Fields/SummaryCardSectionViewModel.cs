/*
 * Presents a search-result summary card as a form section with a single content entry, so it can
 * sit among other summary sections. Its ID and automation id are both fixed to the type name, it
 * is always visible, and ErrorInfo stays null. Selection is a bindable flag.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Search.ViewModels.Searching.SearchResults;
using Pelravel.Responder.Search.ViewModels.Properties;

namespace Pelravel.Responder.Search.ViewModels.Searching.Fields;

public class SummaryCardSectionViewModel : ViewModelBase, ISummarySectionViewModel, IDestructible
{
    private bool _isSelected;
        
    public SummaryCardSectionViewModel(SearchResultSummaryCardViewModel summary)
    {
        Summary = summary;
    }

    public string ID { get; } = nameof(SummaryCardSectionViewModel);

    public string AutomationId { get; } = nameof(SummaryCardSectionViewModel);

    public bool IsVisible { get; } = true;

    public bool IsVisibleForReadOnly => IsVisible;

    public IBaseDataError ErrorInfo { get; }

    public string Label => Resources.Search_SummaryDetails;

    public SearchResultSummaryCardViewModel Summary { get; }

    public IEnumerable<ISummaryContentViewModel> Fields
    {
        get
        {
            // The card itself is the only entry.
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
        // Destroying the section destroys the card, and a null card is skipped.
        Summary?.Destroy();
    }
}
