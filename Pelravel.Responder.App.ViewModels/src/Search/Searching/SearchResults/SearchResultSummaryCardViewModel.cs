/*
 * Builds a summary card for one search result. Initialize must run before any other member is
 * read, because the properties, commands and label all read the Info and SearchResult it sets. It
 * loads the result's values and flattens the summary into a one-line title, a filtered subtitle
 * list and label/value pairs, and it wraps the result's alert summary. The commands and the
 * copy-to-form menu item are created on first read. Adding to a record hands the result back to
 * the search context, and viewing picks one of two navigation routes by database category.
 */
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Search.Logging;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.ViewModels.Search.Navigation;
using Pelravel.Responder.App.ViewModels.Search.Properties;
using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.ViewModels.Common;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults;

public class SearchResultSummaryCardViewModel :
    BaseLoggingViewModel,
    IParameterizedViewModel<SearchInfo, ISearchResult>,
    ISummaryContentViewModel
{
    private readonly INavigationService _navigationService;
    private ActionCommandBase _addToRecordCommand;
    private ActionCommandBase _viewResultCommand;

    /// <summary>
    /// Created on first read of AddToRecordMenuItem, so Destroy releases it only if a view has
    /// asked for it.
    /// </summary>
    private CopyToFormMenuItem _addToRecordMenuItem;
    private bool _isResult;

    public SearchResultSummaryCardViewModel(
        ILogger<SearchResultSummaryCardViewModel> logger,
        IUiContext uiContext)
        : base(logger, uiContext)
    {
        _navigationService = uiContext.NavigationService;
    }


    public void Initialize(SearchInfo info, ISearchResult searchResult)
    {
        Info = info;
        // Values are loaded before the summary is read, so the title, subtitles and fields below
        // are built from the loaded data.
        searchResult.LoadValues();
        SearchResult = searchResult;

        // When Summary is null, Title, Subtitles, Subtitle and LabelValueCollection stay null, but
        // AlertSummary and AssociatedRecordCount are still set below.
        if (searchResult.Summary != null)
        {
            Title = searchResult.Summary.Title?.ToDisplayValue()?.RemoveNewlineChars();
            // Subtitles whose display value has neither a value nor the unrepresentable flag are
            // dropped before joining, so blank entries never add an empty segment between
            // separators.
            Subtitles = [.. searchResult.Summary.Subtitles.ToNonNull()
                .Where(x => x.ToFieldDisplayValue().HasValueOrUnrepresentable)
                .Select(x => x.ToDisplayValue().RemoveNewlineChars())];

            // Joins the filtered subtitles with " | " so they can be shown on one line.
            Subtitle = Subtitles.ConcatenateWithSeparator(" | ");
            LabelValueCollection = [.. searchResult.Summary.Fields.ToNonNull().Select(LabelValueCreator)];
        }

        AlertSummary = new SearchAlertSummaryViewModel(searchResult.AlertSummary);
        // A null AssociatedRecords list counts as zero, which makes ShowAssociatedRecords false.
        AssociatedRecordCount = searchResult.AssociatedRecords?.Count ?? 0;
    }

    public SearchInfo Info { get; private set; }

    public ISearchResult SearchResult { get; private set; }

    public string Title { get; private set; }

    public ICollection<string> Subtitles { get; private set; }

    public string Subtitle { get; private set; }

    public int AssociatedRecordCount { get; private set; }

    public bool ShowAssociatedRecords => AssociatedRecordCount != 0;

    /// <summary>
    /// Field/value pairs describing this search result.
    /// </summary>
    public ICollection<LabelValueViewModel> LabelValueCollection { get; private set; }

    public SearchResultType ResultType => SearchResult.ResultType;

    public bool IsKnownResultType => ResultType != SearchResultType.Other;

    public SearchAlertSummaryViewModel AlertSummary { get; private set; }

    /// <summary>
    /// Built once and reused; the logging scope lambda reads SearchResult, so the scope carries the
    /// result set by Initialize.
    /// </summary>
    public ICommand AddToRecordCommand =>
        _addToRecordCommand ??= CreateCommand(UserAction.CopySearchResult, AddToRecord)
            .WithAdditionalScopes(s => s.SearchResult(SearchResult));


    /// <summary>
    /// Created on first read with the add-to-report label and this result as its entity source.
    /// </summary>
    public CopyToFormMenuItem AddToRecordMenuItem =>
        _addToRecordMenuItem ??= _uiContext.ParameterizedViewModelFactory
            .CreateViewModel<CopyToFormMenuItem, string, IEntitySource>(Resources.Search_AddToReport, SearchResult);

    /// <summary>
    /// A non-blank ActionLabel on the search context always wins. Otherwise the current entity
    /// picks the text, for example Vehicle gives Search_UseVehicle, and any entity not listed falls
    /// back to Search_AddToReport.
    /// </summary>
    public string AddToRecordLabel =>
        !string.IsNullOrWhiteSpace(Info.ActionLabel) ? Info.ActionLabel : Info.CurrentEntity switch
        {
            MasterEntity.Person => Resources.Search_UsePerson,
            MasterEntity.Vehicle => Resources.Search_UseVehicle,
            MasterEntity.Organization => Resources.Search_UseOrganization,
            MasterEntity.Property => Resources.Search_UseProperty,
            _ => Resources.Search_AddToReport
        };

    /// <summary>
    /// A missing result, response or raw response gives false instead of throwing; only a raw
    /// response with at least one entry gives true.
    /// </summary>
    public bool HasRawResponse => SearchResult?.SearchResponse?.RawResponse?.Any() == true;

    public bool IsResult
    {
        get => _isResult;
        set => SetProperty(ref _isResult, value);
    }

    public ICommand ViewResultCommand =>
        _viewResultCommand ??= CreateCommand(UserAction.ViewSearchResult, ViewResult)
            .WithAdditionalScopes(s => s.SearchResult(SearchResult));


    public string ID => nameof(SearchResultSummaryCardViewModel);

    public string AutomationId => nameof(SearchResultSummaryCardViewModel);

    public bool IsVisible => true;

    public bool IsVisibleForReadOnly => true;

    private void AddToRecord()
    {
        Info.UseSearchResult(SearchResult);
    }

    /// <summary>
    /// Common query responses go through NavigateCqResultAsync, which also receives the response
    /// itself. Every other category, including a null response, goes through
    /// NavigateSearchResultAsync.
    /// </summary>
    public async void ViewResult()
    {
        if (SearchResult.SearchResponse?.DatabaseCategory is
            SearchDatabaseCategory.CommonQuery)
        {
            await _navigationService.NavigateCqResultAsync(Info, SearchResult.SearchResponse, SearchResult);
        }
        else
        {
            await _navigationService.NavigateSearchResultAsync(Info, SearchResult);
        }
    }

    private static LabelValueViewModel LabelValueCreator(IPrimitiveField field)
    {
        // A field with nothing to display shows the Search_EmptyValue text, so every label still
        // has a value.
        var value = field.ToFieldDisplayValue().GetDisplayValueWithFallback(Resources.Search_EmptyValue);

        return new LabelValueViewModel(field.Label.Value, value);
    }

    public void Destroy()
    {
        // The null check covers a card whose menu item was never read and so never created.
        _addToRecordMenuItem?.Destroy();
    }
}
