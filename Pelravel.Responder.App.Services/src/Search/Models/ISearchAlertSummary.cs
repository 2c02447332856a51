/*
 * Describes the alert state of a set of search results: the alerts, result counts, an overall
 * level and priority text, plus an optional error title and summary.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.App.Services.Search.Models;

public interface ISearchAlertSummary
{
    public IEnumerable<SearchAlert> SearchAlerts { get; }
    /// <summary>
    /// For example, 3 parsed and 2 unparsed results give a total of 5.
    /// </summary>
    public int TotalNumOfResults => NumOfParsedResults + NumOfUnparsedResults;
    public int NumOfParsedResults { get; }
    public int NumOfUnparsedResults { get; }
    public int NumOfPriorityAlerts { get; }
    public SearchAlertLevel AlertLevel { get; }
    public string PriorityAlertSummary { get; }
    public bool HasError { get; }
    public string ErrorTitle { get; }
    public string ErrorSummary { get; }
}
