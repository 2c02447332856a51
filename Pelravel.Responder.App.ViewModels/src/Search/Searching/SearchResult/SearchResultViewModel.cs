/*
 * Shows one structured search result as a summary card followed by section view models built from
 * the result's sections. Navigation supplies the SearchInfo and the result under the keys
 * "SearchInfo" and "SearchResult". Initialize activates the result, creates the summary through
 * the parameterized factory, and builds each section through the section factory with the shared
 * form context and this view model as parent. Destroy reverses this: it deactivates the result and
 * destroys the summary and every destructible section.
 */
using System.Collections.Generic;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Config;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Search.Searching.Base;
using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;
using Pelravel.Responder.App.ViewModels.Search.Searching.Fields;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchResult;

public class SearchResultViewModel : BaseNavigationSearchContextAware,
    IParameterizedViewModel<SearchInfo, ISearchResult>,
    ICompositeNodeViewModel
{
    private readonly ISectionViewModelFactory _sectionViewModelFactory;
    private readonly IFormViewModelContext _context;
    private ISearchResult _searchResult;

    private SearchResultSummaryCardViewModel _summary;
    private List<BaseViewModel> _sections;
    private string _group;

    public SearchResultViewModel(ILogger<SearchResultViewModel> logger,
        ISectionViewModelFactory sectionViewModelFactory,
        IFormViewModelContext context) :
        base(logger, context.UiContext)
    {
        _sectionViewModelFactory = sectionViewModelFactory;
        _context = context;
        // Set here so that the shared form context is already read-only for search results before
        // Initialize builds any section from it.
        _context.ReadOnlyFormConfig = ReadonlyFormConfig.SearchResultConfig();
    }

    public ISearchResult SearchResult => _searchResult;

    public List<BaseViewModel> Sections
    {
        get => _sections;
        private set => SetProperty(ref _sections, value);
    }

    public SearchResultSummaryCardViewModel Summary
    {
        get => _summary;
        private set => SetProperty(ref _summary, value);
    }

    public string Group
    {
        get { return _group; }
        set { SetProperty(ref _group, value); }
    }


    public string ID => _searchResult?.Id;
    public string AutomationId => _searchResult?.Name;
    public bool IsVisible => true;
    public bool IsVisibleForReadOnly => true;

    public string Name => _searchResult?.Name;

    public ICompositeNodeViewModel Parent => null;

    public IBaseDataError ErrorInfo => null;

    /// <summary>
    /// Builds a new list on every read, keeping only the sections that are field view models.
    /// </summary>
    public IList<IBaseFieldViewModel> Fields => Sections?.OfType<IBaseFieldViewModel>().ToList() ?? new List<IBaseFieldViewModel>();

    public IEnumerable<IFormContentViewModel> DisplayableContent => Sections?.OfType<IFormContentViewModel>() ?? Enumerable.Empty<IFormContentViewModel>();

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);
        var info = p.Get<SearchInfo>("SearchInfo");
        var result = p.Get<ISearchResult>("SearchResult");
        Initialize(info, result);
    }

    public void Initialize(SearchInfo info, ISearchResult result)
    {
        Info = info;
        _searchResult = result;
        // Paired with the Deactivate call in Destroy.
        _searchResult.Activate(ActivationReason.View);
        Summary = UiContext.ParameterizedViewModelFactory.CreateViewModel<SearchResultSummaryCardViewModel,SearchInfo, ISearchResult>(Info,
            _searchResult); 
        Summary.IsResult = true;
        // Sections for which the factory returns null are dropped. If the result has no sections,
        // Sections stays null and the summary card section below is not added.
        Sections = _searchResult.Sections?.Select(s => _sectionViewModelFactory.CreateViewModel(s, _context, this))
            .SelectNonNull()
            .OfType<BaseViewModel>().ToList();
        // Index 0 places the summary card ahead of every other section.
        Sections?.Insert(0, new SummaryCardSectionViewModel(Summary));

        if (Summary?.Subtitles != null)
        {
            // Joins the summary's subtitles with a ", " separator into this view model's Subtitle.
            // Subtitle is left unchanged when there are no subtitles.
            Subtitle = TextUtil.ConcatenateWithSeparator(", ", Summary.Subtitles.ToArray());
        }
    }

    public override void Destroy()
    {
        base.Destroy();
        _searchResult?.Deactivate();
        _summary?.Destroy();
        _sections?.OfType<IDestructible>().ForEach(x =>
        {
            x.Destroy();
        });
    }
}
