/*
 * Builds alert summaries for each kind of search response and maps numeric alert values to alert
 * levels. The factories differ only in the counts, error flag, message, highlights and alerts they
 * pass. A single result sets the first count to one and an unparsed response sets the second to
 * one. An error sets the flag with its message and title, while image, empty and highlight-only
 * summaries leave both counts at zero.
 */
using Pelravel.Responder.App.Services.Internal.Search.Extensions;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;

namespace Pelravel.Responder.App.Services.Internal.Search.Models;

public readonly partial struct SearchAlertSummary : ISearchAlertSummary
{
    public static SearchAlertSummary CreateSingleResultSummary(IEnumerable<Alert> resultAlerts)
    {
        return new(resultAlerts, 1, 0, false, null, null, null);
    }

    public static SearchAlertSummary CreateImageResultSummary(IEnumerable<Alert> resultAlerts)
    {
        return new(resultAlerts, 0, 0, false, null, null, null);
    }

    public static SearchAlertSummary CreateNoResultsSummary()
    {
        return new(null, 0, 0, false, null, null, null);
    }

    public static SearchAlertSummary CreateUnparsedSummary(IEnumerable<ResponseHighlight> responseHighlights)
    {
        return new(null, 0, 1, false, null, responseHighlights, null);
    }

    public static SearchAlertSummary CreateParsedTextHighlights(IEnumerable<ResponseHighlight> responseHighlights)
    {
        return new(null, 0, 0, false, null, responseHighlights, null);
    }

    public static SearchAlertSummary CreateErrorSummary(string error, string errorTitle)
    {
        return new(null, 0, 0, true, error, null, errorTitle);
    }

    /// <summary>
    /// Each alert becomes a search alert labelled with its additional information, followed by one
    /// for each highlight; those above None are the priority alerts, and the first of them at the
    /// highest level gives the priority summary.
    /// </summary>
    private SearchAlertSummary(IEnumerable<Alert>? alerts, int numOfParsedResults, int numOfUnparsedResults,
        bool hasError, string? errorSummary, IEnumerable<ResponseHighlight>? highlights, string? errorTitle)
    {
        Alerts = alerts?.ToList() ?? [];
        var responseHighlights = highlights?.ToList() ?? [];
        SearchAlerts = Alerts
            .Select(x => new SearchAlert(x.Id, x.AdditionalInformation, ToAlertLevel(x.Level)))
            .Concat(responseHighlights.Select(x => new SearchAlert(x.Text, x.Text, x.AlertLevel)))
            .ToList();
        var priorityAlerts = SearchAlerts.Where(x => x.AlertLevel != SearchAlertLevel.None).ToList();
        NumOfParsedResults = numOfParsedResults;
        NumOfUnparsedResults = numOfUnparsedResults;
        NumOfPriorityAlerts = priorityAlerts.Count;
        var alertLevel = ToMaxAlertLevel(Alerts, responseHighlights);
        AlertLevel = alertLevel;
        PriorityAlertSummary = priorityAlerts.Where(x => x.AlertLevel == alertLevel).Select(x => x.Label).FirstOrDefault();
        HasError = hasError;
        ErrorTitle = errorTitle;
        ErrorSummary = errorSummary;
    }

    public List<Alert>? Alerts { get; }
    public IEnumerable<SearchAlert> SearchAlerts { get; }
    public int NumOfParsedResults { get; }
    public int NumOfUnparsedResults { get; }
    public int NumOfPriorityAlerts { get; }
    public SearchAlertLevel AlertLevel { get; }
    public string? PriorityAlertSummary { get; }
    public bool HasError { get; }
    public string? ErrorTitle { get; }
    public string? ErrorSummary { get; }
    #region Helpers
    /// <summary>
    /// Converts each alert's level, appends the highlights' levels and takes the highest. For
    /// example, alert levels 1 and 3 with a Low highlight give High, None and Low, so High.
    /// </summary>
    public static SearchAlertLevel ToMaxAlertLevel(
        List<Alert> alerts,
        IEnumerable<ResponseHighlight> highlights)
    {
        var alertLevels = highlights.Select(x => x.AlertLevel);
        return alerts
            .Select(x => ToAlertLevel(x.Level))
            .Concat(alertLevels)
            .ToMaxAlertLevel();
    }

    /// <summary>
    /// A missing value counts as High. The cast truncates, so 1.9 gives High, 2.5 gives Low, and 0,
    /// 3 or negatives give None.
    /// </summary>
    public static SearchAlertLevel ToAlertLevel(double? alertValue)
    {
        return alertValue.HasValue
            ? (int)alertValue.Value switch
            {
                1 => SearchAlertLevel.High,
                2 => SearchAlertLevel.Low,
                _ => SearchAlertLevel.None,
            }
            : SearchAlertLevel.High;
    }

    #endregion
}
