/*
 * Presents one search result as a summary card. Initialize must run first, because it stores the
 * context and result that every other member reads. It loads the result's values and builds the
 * title, subtitle lines and label/value rows from the result's Summary. It also builds an alert
 * summary from the result's own alert data. Commands and the copy-to-form menu item are created
 * lazily on first access and then cached. Adding hands the result back to the search context,
 * while viewing navigates to one of two result screens chosen by the response's database category.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Common;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.ViewModels.Navigation;
using Pelravel.Responder.Search.ViewModels.Properties;
using Pelravel.Responder.Search.ViewModels.Searching.Entity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchResults
{
    /// <summary>
    /// A candidate that is shown in the search results. This view model will hold general data of the candidate
    /// </summary>
    public class SearchResultSummaryCardViewModel : ViewModelBase, IParameterizedViewModel<SearchContext, ISearchResult>, ISummaryContentViewModel
    {
        private readonly INavigationService _navigationService;

        private ActionCommand _addToRecordCommand;
        private ActionCommand _viewResultCommand;
        private readonly IUiContext _uiContext;

        public SearchResultSummaryCardViewModel(IUiContext uiContext)
        {
            _navigationService = uiContext.NavigationService;
            this._uiContext = uiContext;
        }

        public void Initialize(SearchContext context, ISearchResult searchResult)
        {
            Context = context;
            // Values are loaded before Summary is read below, which the title, subtitles and
            // fields depend on.
            searchResult.LoadValues();
            SearchResult = searchResult;

            // When Summary is null, Title, Subtitles, Subtitle and LabelValueCollection all stay
            // null.
            if (searchResult.Summary != null)
            {
                Title = searchResult.Summary.Title?.ToDisplayValue()?.RemoveNewlineChars();
                // A subtitle is kept only if its field display value has a value or is
                // unrepresentable. Newline characters are removed from each kept subtitle, and
                // they are joined with " | " into Subtitle.
                Subtitles = searchResult.Summary.Subtitles.ToNonNull()
                    .Where(x => x.ToFieldDisplayValue().HasValueOrUnrepresentable)
                    .Select(x => x.ToDisplayValue().RemoveNewlineChars())
                    .ToList();
                Subtitle = Subtitles.ConcatenateWithSeparator(" | ");

                // A null Fields collection is treated as empty through ToNonNull, giving an empty
                // row list rather than null.
                LabelValueCollection = searchResult.Summary.Fields.ToNonNull().Select(LabelValueCreator).ToList();
            }

            // Unlike the summary fields, the alert summary is built even when Summary is null.
            AlertSummary = new SearchAlertSummaryViewModel(searchResult.AlertSummary);
        }

        public SearchContext Context { get; private set; }

        public ISearchResult SearchResult { get; private set; }

        public string Title { get; private set; }

        public ICollection<string> Subtitles { get; private set; }

        public string Subtitle { get; private set; }

        public ICollection<LabelValueViewModel> LabelValueCollection { get; set; }

        public Core.Configuration.Models.Product.SearchResults.SearchResultType ResultType => SearchResult.ResultType;

        public bool IsKnownResultType => ResultType != Core.Configuration.Models.Product.SearchResults.SearchResultType.Unknown;

        public SearchAlertSummaryViewModel AlertSummary { get; private set; }

        public ActionCommand AddToRecordCommand =>
            _addToRecordCommand ?? (_addToRecordCommand = new ActionCommand(AddToRecord));

        private CopyToFormMenuItem _addToRecordMenuItem;
        /// <summary>
        /// Built on first access through the factory, with the add-to-report resource text and this
        /// result as the entity source. It is released in Destroy.
        /// </summary>
        public CopyToFormMenuItem AddToRecordMenuItem => _addToRecordMenuItem ??
                                                         (_addToRecordMenuItem =
                                                             _uiContext.ParameterizedViewModelFactory.CreateViewModel<CopyToFormMenuItem, string, IEntitySource>(
                                                                 Resources.Search_AddToReport,
                                                                 SearchResult));

        public string AddToRecordLabel
        {
            get
            {
                // A non-blank ActionLabel on the context takes priority. Otherwise a Person entity
                // gives the use-person text, a Vehicle gives the use-vehicle text, and anything
                // else gives add-to-report.
                if (!string.IsNullOrWhiteSpace(Context.ActionLabel))
                {
                    return Context.ActionLabel;
                }

                switch (Context.CurrentEntity)
                {
                    case Core.Configuration.Models.Shared.MasterEntity.Person:
                        return Resources.Search_UsePerson;
                    case Core.Configuration.Models.Shared.MasterEntity.Vehicle:
                        return Resources.Search_UseVehicle;
                    default:
                        return Resources.Search_AddToReport;
                }
            }
        }

        /// <summary>
        /// True only when a raw response exists and has at least one element. A null result,
        /// response or raw response gives false.
        /// </summary>
        public bool HasRawResponse => SearchResult?.SearchResponse?.RawResponse is { } responses && responses.Any();

        private bool _isResult;
        public bool IsResult
        {
            get => _isResult;
            set => SetProperty(ref _isResult, value);
        }

        public ActionCommand ViewResultCommand => _viewResultCommand ?? (_viewResultCommand = new ActionCommand(ViewResult));

        public string ID => "SearchResultSummaryCardViewModel";
        public string AutomationId => "SearchResultSummaryCardViewModel";
        public bool IsVisible => true;
        public bool IsVisibleForReadOnly => true;
        
        private void AddToRecord()
        {
            Context.UseSearchResult(SearchResult);
        }

        public async void ViewResult()
        {
            // Responses from the CriticalAccess or Corrections categories open the CQ result
            // screen, with the response passed along. Every other category, including a null
            // response, opens the general search result screen.
            if (SearchResult.SearchResponse?.DatabaseCategory is SearchDatabaseCategory.CriticalAccess or 
                SearchDatabaseCategory.Corrections)
            {
                await _navigationService.NavigateCqResultAsync(Context, SearchResult.SearchResponse, SearchResult);
            }
            else
            {
                await _navigationService.NavigateSearchResultAsync(Context, SearchResult);
            }
        }

        private static LabelValueViewModel LabelValueCreator(Core.DataModel.Services.Form.Field.IPrimitiveField field)
        {
            // A field with no display value shows the Search_EmptyValue resource text instead.
            return new LabelValueViewModel(
                field.Label.Value,
                field.ToFieldDisplayValue().GetDisplayValueWithFallback(
                    Resources.Search_EmptyValue) as object);
        }

        public void Destroy()
        {
            // Only the menu item needs releasing; if it was never accessed, nothing is destroyed.
            _addToRecordMenuItem?.Destroy();
        }
    }
}
