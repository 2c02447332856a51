/*
 * Builds immutable search-response summaries through static factories, each passing fixed counts,
 * an error flag and optional alerts, highlights or error text to the struct's seven-argument
 * constructor. Static helpers turn numeric alert values into SearchAlertLevel and merge alert and
 * highlight levels into one level.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Util.Utilities.Extensions;
using Pelravel.Responder.Search.Services.Internal.Extensions;
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.Services.Internal.Models;

public readonly partial struct SearchAlertSummary : ISearchAlertSummary
{
    public static SearchAlertSummary CreateSingleResultSummary(IEnumerable<Alert> resultAlerts)
    {
        // Passes 1 and 0 as the two counts, with no highlights and no error.
        return new(resultAlerts, 1, 0, false, null, null, null);
    }

    public static SearchAlertSummary CreateNoResultsSummary()
    {
        return new(null, 0, 0, false, null, null, null);
    }

    public static SearchAlertSummary CreateUnparsedSummary(IEnumerable<ResponseHighlight> responseHighlights)
    {
        // Matches CreateParsedTextHighlights except that the third argument is 1 instead of 0.
        return new(null, 0, 1, false, null, responseHighlights, null);
    }
    
    public static SearchAlertSummary CreateParsedTextHighlights(IEnumerable<ResponseHighlight> responseHighlights)
    {
        return new(null, 0, 0, false, null, responseHighlights, null); 
    }
    
    public static SearchAlertSummary CreateErrorSummary(string error, string errorTitle)
    {
        // The only factory that passes true, together with both error strings.
        return new(null, 0, 0, true, error, null, errorTitle);
    }
    
    public static SearchAlertLevel ToMaxAlertLevel(List<Alert>? alerts, IEnumerable<ResponseHighlight> highlights)
    {
        // Highlight levels are used as they are, while alert levels first go through ToAlertLevel;
        // the combined sequence is then reduced by the ToMaxAlertLevel extension.
        var alertLevels = highlights
            .Select(x => x.AlertLevel);
        return alerts
            .Select(x => ToAlertLevel(x.Level))
            .Concat(alertLevels)
            .ToMaxAlertLevel();
    }
    
    public static SearchAlertLevel ToAlertLevel(double? alertValue)
    {
        if (alertValue.HasValue)
        {
            // The cast truncates toward zero, so 1.7 gives Priority, 2.9 gives SuperPriority, and
            // 0 or 3 give Normal.
            return (int)alertValue.Value switch
            {
                1 => SearchAlertLevel.Priority,
                2 => SearchAlertLevel.SuperPriority,
                _ => SearchAlertLevel.Normal
            };
        }
        // A missing value counts as Priority, not Normal.
        return SearchAlertLevel.Priority;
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
}
