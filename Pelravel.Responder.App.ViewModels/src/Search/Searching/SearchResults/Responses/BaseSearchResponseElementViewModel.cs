/*
 * Builds the view models that show one search response. SearchResponseViewModelFactory picks
 * RmsSearchResponseViewModel or CqSearchResponseViewModel from the response's database category.
 * Each wrapper's Initialize creates child view models through the parameterized factory: a text
 * block and one summary card per result, plus an image group and a failure block for the Cq kind.
 * SeparatedItems then flattens the Cq children, with separators between them, into one list. Every
 * element shares Initialize(info, model), a detail command enabled by CanShowDetail, and Destroy,
 * which parents pass down to their children.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

using Microsoft.Extensions.Logging;

using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.ViewModels.Search.Navigation;
using Pelravel.Responder.App.ViewModels.Search.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults.Responses
{

    /// <summary>
    /// Common base for every response element: it keeps the SearchInfo and response given to
    /// Initialize and offers a detail command that stays disabled unless a subclass overrides
    /// CanShowDetail.
    /// </summary>
    public abstract class BaseSearchResponseElementViewModel : BaseLoggingViewModel, IParameterizedViewModel<SearchInfo, ISearchResponse>, IDestructible
    {

        public ILogger Logger { get; }
        public IUiContext UiContext { get; }

        /// <summary>
        /// Created on the first read of ShowDetailCommand and reused after that, so bindings always
        /// get the same command instance.
        /// </summary>
        private ActionCommandBase _showDetailCommand;

        /// <summary>
        /// Null until Initialize runs; every override in this file calls base.Initialize first, so
        /// Model and Info are set before the override reads them.
        /// </summary>
        public ISearchResponse Model { get; private set; }
        public SearchInfo Info { get; private set; }

        protected BaseSearchResponseElementViewModel(
            ILogger<BaseSearchResponseElementViewModel> logger,
            IUiContext uiContext)
            : base(logger, uiContext)
        {

            /* Dependencies */

            Logger = logger;

            UiContext = uiContext;

        }

        /* Commands */

        public ICommand ShowDetailCommand => _showDetailCommand ??= CreateCommand(UserAction.NavigationShowResultsDetail, ShowDetail, CanShowDetail, true);

        /* Methods */

        public virtual void Initialize(SearchInfo info, ISearchResponse model)
        {
            Info = info;
            Model = model;
        }

        /// <summary>
        /// Returns false, so the detail command stays disabled for element types that do not
        /// override this, such as the summary wrappers.
        /// </summary>
        public virtual bool CanShowDetail()
        {
            return false;
        }

        /// <summary>
        /// Does nothing by default; the elements that enable the command override this to navigate.
        /// </summary>
        public virtual void ShowDetail()
        {
        }

        public virtual void Destroy()
        {
            // No instance objects.
        }

    }

    public class BaseSearchResponseViewModel : BaseSearchResponseElementViewModel
    {

        /// <summary>
        /// Null before Initialize, because Model is still unset; IsNew likewise falls back to
        /// false.
        /// </summary>
        public virtual string? Id => Model?.Id;

        public bool IsNew => Model?.IsNew ?? false;

        public TextResponseViewModel TextResponse { get; private set; }
        public List<SearchResultSummaryCardViewModel> Results { get; private set; }
        
        public BaseSearchResponseViewModel(
            ILogger<BaseSearchResponseElementViewModel> logger,
            IUiContext uiContext)
            : base(logger, uiContext)
        {
        }

        /* Methods */

        public override void Initialize(SearchInfo info, ISearchResponse model)
        {

            base.Initialize(info, model);

            // The text view model gets the whole response, not just its raw lines, because it also
            // reads the highlights and the response type.
            TextResponse = UiContext.ParameterizedViewModelFactory.CreateViewModel<TextResponseViewModel, SearchInfo, ISearchResponse>(info, model);    

            // Creates one summary card per entry in model.Results, in the same order; ToList
            // builds every card now rather than on each read.
            Results = model.Results.Select(x => UiContext.ParameterizedViewModelFactory.CreateViewModel<SearchResultSummaryCardViewModel, SearchInfo, ISearchResult>(info, x)).ToList();

        }

        public override void Destroy()
        {

            base.Destroy();

            // The ?. guards let Destroy run even if Initialize never did, while these children are
            // still null.
            TextResponse?.Destroy();

            Results?.ForEach(x => x.Destroy());
        }

    }

    /// <summary>
    /// Adds image and failure blocks to the inherited text block and result cards, and exposes all
    /// of them as one flat list with separators.
    /// </summary>
    public class CqSearchResponseViewModel : BaseSearchResponseViewModel
    {

        public CqSearchResponseViewModel(
            ILogger<BaseSearchResponseElementViewModel> logger,
            IUiContext uiContext)
            : base(logger, uiContext)
        {

        }

        public ImageResponsesViewModel ImageResponses { get; set; }
        public FailureResponseViewModel FailureResponse { get; private set; }

        /// <summary>
        /// Recomputed on every read: each enumeration walks the children again and asks for new
        /// separator items, so read it only after Initialize.
        /// </summary>
        public IEnumerable<BaseViewModel> SeparatedItems => GenerateSeparatedItems();

        /* Methods */

        public override void Initialize(SearchInfo info, ISearchResponse model)
        {

            base.Initialize(info, model);

            // Created after base.Initialize, so TextResponse and Results already exist when
            // SeparatedItems combines all four children.
            ImageResponses = UiContext.ParameterizedViewModelFactory.CreateViewModel<ImageResponsesViewModel, SearchInfo, ISearchResponse>(info, model);
            FailureResponse = UiContext.ParameterizedViewModelFactory.CreateViewModel<FailureResponseViewModel, SearchInfo, ISearchResponse>(info, model);

        }

        public override void Destroy()
        {

            base.Destroy();

            ImageResponses?.Destroy();
            FailureResponse?.Destroy();
        }

        /* Helpers */

        private IEnumerable<BaseViewModel> GenerateSeparatedItems()
        {

            // A failure hides everything else: only the failure block is yielded, even if text,
            // images or results are present.
            if (FailureResponse.HasError)
            {

                yield return FailureResponse;
            
            }
            else
            {
            
                if (TextResponse.HasResponse)
                {
                
                    yield return TextResponse;

                    // A separator follows the text only when something comes after it, so a
                    // response with only text ends without one.
                    if (ImageResponses.HasImages || Results.Count > 0)
                    {
                    
                        yield return _uiContext.CreateSeparatorMenuItem();
                    
                    }
                
                }

                // The image group follows the text or comes first; no separator is yielded between
                // it and the first result card.
                if (ImageResponses.HasImages)
                {
                    
                    yield return ImageResponses;

                }
        
                // Separators go only between cards: text, images and three results give Text,
                // Separator, Images, R1, Separator, R2, Separator, R3.
                for (int x = 0; x < Results.Count; x++)
                {
                
                    yield return Results[x];
                    
                    // Do not include a separator after the last element
                    if (x < Results.Count - 1)
                    {
                    
                        yield return _uiContext.CreateSeparatorMenuItem();
                    
                    }
                
                }
            
            }

        }
    }

    public class FailureResponseViewModel : BaseSearchResponseElementViewModel
    {
        public string Title { get; private set; }
        public IReadOnlyCollection<string> RawResponse { get; private set; }
        public string ErrorMessage { get; private set; }
        public bool HasError { get; private set; } 
        /// <summary>
        /// True for an error whose raw text has at most one line, which CanShowDetail then treats
        /// as having no detail view.
        /// </summary>
        public bool IsSimpleError => HasError && !HasMultilineRawResponse;
        /// <summary>
        /// A null RawResponse makes the lifted comparison null, which counts as false, so missing
        /// raw lines never count as multiline.
        /// </summary>
        public bool HasMultilineRawResponse => RawResponse?.Count > 1;

        public FailureResponseViewModel(
            ILogger<FailureResponseViewModel> logger,
            IUiContext uiContext)
            : base(logger, uiContext)
        {
        }

        public override void Initialize(SearchInfo info, ISearchResponse model)
        {

            base.Initialize(info, model);

            /*
            * The simple error case:
            *
            * If the ISO returns as a singular line, the AlertSummary object doesn't
            * seem to populate with the appropriate values. 
            *
            * Reference the raw response for that error. Otherwise, display the generated AlertSummary.
            */
            RawResponse = model.RawResponse;
            // For example, RawResponse ["X"] gives ErrorMessage "X", while null, empty or two or
            // more lines fall back to AlertSummary.ErrorSummary.
            ErrorMessage = RawResponse?.Count == 1 ? RawResponse.ElementAt(0) : model.AlertSummary.ErrorSummary;
            Title = model.AlertSummary.ErrorTitle;
            // HasError comes only from AlertSummary, so SeparatedItems shows this block only when
            // the summary reports an error.
            HasError = model.AlertSummary.HasError;
        }

        public override bool CanShowDetail()
        {
            // Detail needs two or more raw lines, because a single line is already shown in full
            // as ErrorMessage.
            return HasMultilineRawResponse;
        }

        public override void ShowDetail()
        {
            UiContext.NavigationService.NavigateCqResultAsync(Info, Model);
        }
    }

    public class ImageResponsesViewModel : BaseSearchResponseElementViewModel
    {
        public List<ImageResponseViewModel> Images { get; private set; }

        /// <summary>
        /// False before Initialize or when the response had no image results, which keeps the group
        /// out of SeparatedItems.
        /// </summary>
        public bool HasImages => Images != null && Images.Count != 0;

        public ImageResponsesViewModel(
            ILogger<ImageResponsesViewModel> logger,
            IUiContext uiContext)
            : base(logger, uiContext)
        {
        }

        /* Methods */
        
        public override void Initialize(SearchInfo info, ISearchResponse model)
        {
            base.Initialize(info, model);
            
            // One heading for the whole group, filled with the number of image results; for
            // example, three results put 3 into the format.
            var group = string.Format(Resources.Search_ImageReturnCount, model.ImageResults.Count);
            
            // Each image view model gets the whole response as well as its own result, and all of
            // them share the same group string.
            Images = model.ImageResults.Select(x => CreateImage(info, model, x, group)).ToList();
        }

        /* Helper Methods */
        
        private ImageResponseViewModel CreateImage(SearchInfo info, ISearchResponse model, IImageSearchResult result, string group)
        {

            var imageViewModel = UiContext.ParameterizedViewModelFactory.CreateViewModel<ImageResponseViewModel, SearchInfo, ISearchResponse, IImageSearchResult>(info, model, result);
            imageViewModel.Group = group;
            return imageViewModel;
        
        }

    }

    public class ImageResponseViewModel : BaseSearchResponseElementViewModel,
                               IParameterizedViewModel<SearchInfo, ISearchResponse, IImageSearchResult>, IViewModel, INotifyPropertyChanged
    {

        public IImageSearchResult Image { get; private set; }
        
        public string Caption { get; private set; }
        
        public string ImageData { get; private set; }

        private string _group;
        
        public string Group
        {
            get => _group;
            // The property name is passed as a literal, so renaming Group means changing this
            // string too.
            set => SetProperty(ref _group, value, "Group");
        }

        public ImageResponseViewModel(
            ILogger<BaseSearchResponseElementViewModel> logger,
            IUiContext uiContext)
            : base(logger, uiContext)
        {
        }

        /* ViewModel Implementation */
        
        public void Initialize(SearchInfo info, ISearchResponse response, IImageSearchResult imageSearchResult)
        {
            // This overload implements the three-parameter interface; it reuses the two-argument
            // base Initialize to set Info and Model, then adds the image result.
            base.Initialize(info, response);

            // Save information.
            Image = imageSearchResult;

            // Initialize underlying model.
            imageSearchResult.LoadValues();

            // Caption and ImageData are read only after LoadValues has run on the result.
            Caption = imageSearchResult.Caption.ConcatenateWithNewlines();
            ImageData = imageSearchResult.ImageData;
        }

        public override bool CanShowDetail()
        {
            return true;
        }

        public override void ShowDetail()
        {
            // Passes Image along with Info and Model, unlike the text and failure elements, which
            // navigate with the response alone.
            UiContext.NavigationService.NavigateCqResultAsync(Info, Model, Image);
        }

    }
    
    /// <summary>
    /// Adds nothing to the base, so it has only the text block and result cards, with no images,
    /// failure block or SeparatedItems.
    /// </summary>
    public class RmsSearchResponseViewModel : BaseSearchResponseViewModel
    {

        public RmsSearchResponseViewModel(
            ILogger<RmsSearchResponseViewModel> logger,
            IUiContext uiContext)
            : base(logger, uiContext)
        {

        }

    }

    public class SearchResponseViewModelFactory : ISearchResponseViewModelFactory
    {

        private readonly IUiContext _uiContext;
        private readonly ILogger<SearchResponseViewModelFactory> _logger;

        public SearchResponseViewModelFactory(
            ILogger<SearchResponseViewModelFactory> logger,
            IUiContext uiContext)
        {

            /* Dependencies */

            _logger = logger;
            _uiContext = uiContext;

        }

        /* Factory Implementation */
        public BaseSearchResponseViewModel CreateViewModel(SearchInfo info, ISearchResponse searchResponse)
        {

            // Only the Rms category gets the Rms wrapper; every other category falls through to
            // the Cq wrapper.
            if (searchResponse.DatabaseCategory == SearchDatabaseCategory.Rms)
            {
                
                return _uiContext.ParameterizedViewModelFactory.CreateViewModel<RmsSearchResponseViewModel, SearchInfo, ISearchResponse>(info, searchResponse);
            
            }

            return _uiContext.ParameterizedViewModelFactory.CreateViewModel<CqSearchResponseViewModel, SearchInfo, ISearchResponse>(info, searchResponse);

        }

    }

    public class TextResponseViewModel : BaseSearchResponseElementViewModel
    {
        private IReadOnlyList<ResponseHighlight>? _highlights;

        public IReadOnlyCollection<string> RawResponse { get; private set; }

        /// <summary>
        /// Drives both SeparatedItems and CanShowDetail: null or empty raw lines hide the block and
        /// disable its detail.
        /// </summary>
        public bool HasResponse => RawResponse != null && RawResponse.Count != 0;

        public string Title { get; private set; }

        public IReadOnlyList<ResponseHighlight>? Highlights
        {
            get => _highlights;
            private set => SetProperty(ref _highlights, value);
        }

        public TextResponseViewModel(
            ILogger<TextResponseViewModel> logger,
            IUiContext uiContext)
            : base(logger, uiContext)
        {
        }

        /* Methods */
        
        public override void Initialize(SearchInfo info, ISearchResponse model)
        {
            base.Initialize(info, model);

            // Null when there are no highlights, otherwise a sorted copy with the highest Level
            // first; the sort is stable, so levels 1, 3, 3, 2 become 3, 3, 2, 1 with both 3s in
            // source order.
            Highlights = (model.Highlights == null || model.Highlights.Count == 0)
                ? null
                : model.Highlights.OrderByDescending(x => x.Level).ToList();

            RawResponse = model.RawResponse;
            
            // Any response type other than NoMatch gets the generic text title.
            Title = model.ResponseType switch
            {
                SearchResponseType.NoMatch => Resources.Search_NoRecordResults,
                _ => Resources.Search_TextReturn
            };
        }

        public override bool CanShowDetail()
        {
            return HasResponse;
        }

        public override void ShowDetail()
        {
            UiContext.NavigationService.NavigateCqResultAsync(Info, Model);
        }

    }

}
