/*
 * Shows one search result as a read-only form: a summary card followed by sections built by the
 * section factory. Navigation supplies "SearchContext" and "SearchResult", which Initialize uses
 * in order. It activates the result for viewing, builds the summary card view model, builds the
 * section list with the card at the front, and sets the subtitle from the card's subtitles. The
 * view model also acts as the root composite node for those sections, with no parent and always
 * visible. Destroy undoes the activation and destroys the card and every destructible section.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Config;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.ViewModels.Searching.Base;
using Pelravel.Responder.Search.ViewModels.Searching.Entity;
using Pelravel.Responder.Search.ViewModels.Searching.Fields;
using Pelravel.Responder.Search.ViewModels.Searching.SearchResults;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchResult
{
    public class SearchResultViewModel : BaseNavigationSearchContextAware, IParameterizedViewModel<SearchContext, ISearchResult>, ICompositeNodeViewModel
    {
        private readonly ISectionViewModelFactory _sectionViewModelFactory;
        private readonly IFormViewModelContext _context;
        private ISearchResult _searchResult;
        private SearchResultSummaryCardViewModel _summary;
        private List<ViewModelBase> _sections;
        private string _group;

        public SearchResultViewModel(ISectionViewModelFactory sectionViewModelFactory, IFormViewModelContext context) : base(context.UiContext)
        {
            _sectionViewModelFactory = sectionViewModelFactory;
            _context = context;
            // Mutates the injected form context before any section is built, so every section
            // created with it uses the read-only search result configuration.
            _context.ReadOnlyFormConfig = ReadonlyFormConfig.SearchResultConfig();
        }

        public ISearchResult SearchResult => _searchResult;

        public List<ViewModelBase> Sections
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
            get => _group;
            set => SetProperty(ref _group, value);
        }

        /// <summary>
        /// Identity and naming members return null until Initialize has stored a result.
        /// </summary>
        public string ID => _searchResult?.Id;
        public string AutomationId => _searchResult?.Name;
        public bool IsVisible => true;
        public bool IsVisibleForReadOnly => true;

        public string Name => _searchResult?.Name;
        public ICompositeNodeViewModel Parent => null;

        public IBaseDataError ErrorInfo => null;

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);
            var context = p.Get<SearchContext>("SearchContext");
            var result = p.Get<ISearchResult>("SearchResult");
            Initialize(context, result);
        }

        public void Initialize(SearchContext context, ISearchResult result)
        {
            Context = context;
            // The result must be non-null, because Activate is called on it straight away.
            _searchResult = result;

            // Paired with Deactivate in Destroy.
            _searchResult.Activate(ActivationReason.View);
            Summary = UiContext.ParameterizedViewModelFactory.CreateViewModel<SearchResultSummaryCardViewModel, SearchContext, ISearchResult>(Context, _searchResult);
            Summary.IsResult = true;
            // Sections the factory returns as null are dropped, and only ViewModelBase instances
            // are kept; a result with null Sections leaves Sections null.
            Sections = _searchResult.Sections?.Select(s => _sectionViewModelFactory.CreateViewModel(s, _context, this)).SelectNonNull().OfType<ViewModelBase>().ToList();
            // When Sections is null, the summary card is not inserted either, so the section list
            // stays empty.
            Sections?.Insert(0, new SummaryCardSectionViewModel(Summary));
            if (Summary?.Subtitles != null)
            {
                // The subtitle is set only when the card provides subtitles, joined with a comma
                // and space.
                Subtitle = TextUtil.ConcatenateWithSeparator(", ", Summary.Subtitles.ToArray());
            }
        }

        /// <summary>
        /// Builds a new list on every access and never returns null; it holds only sections that
        /// are themselves field view models.
        /// </summary>
        public IList<IBaseFieldViewModel> Fields => Sections?.OfType<IBaseFieldViewModel>().ToList() ?? new List<IBaseFieldViewModel>();
        public IEnumerable<IFormContentViewModel> DisplayableContent => Sections?.OfType<IFormContentViewModel>() ?? Enumerable.Empty<IFormContentViewModel>();

        public override void Destroy()
        {
            base.Destroy();
            _searchResult?.Deactivate();
            _summary?.Destroy();
            // Sections that are not IDestructible are skipped.
            _sections?.OfType<IDestructible>().ForEach(x => x.Destroy());
        }
    }
}
