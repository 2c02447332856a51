/*
 * Combines any number of alert summaries into one read-only summary, and because it implements the
 * same interface, collections can be nested. The constructor works out every total, level and
 * message once, from a private copy of the input. WithAdditionalSummary returns a new collection
 * rather than changing this one, so an instance never changes after it is built.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Search.Services.Internal.Extensions;
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.Services.Internal.Models;

public class SearchAlertSummaryCollection : ISearchAlertSummary
{
    private readonly List<ISearchAlertSummary> _summaries;
    public SearchAlertSummaryCollection(IEnumerable<ISearchAlertSummary> summaries = null)
    {
        // Copying with ToList stops later changes to the caller's sequence from leaking in, and a
        // null argument gives an empty collection whose counts are all zero.
        _summaries = summaries != null ? summaries.ToList() : new List<ISearchAlertSummary>();

        // Each count is summed over the children; for example, parsed counts of 3 and 5 give 8.
        NumOfParsedResults = _summaries.Sum(x => x.NumOfParsedResults);
        NumOfUnparsedResults = _summaries.Sum(x => x.NumOfUnparsedResults);
        NumOfPriorityAlerts = _summaries.Sum(x => x.NumOfPriorityAlerts);

        SearchAlertLevel alertLevel = _summaries.Select(x => x.AlertLevel).ToMaxAlertLevel();
        AlertLevel = alertLevel;
        // The message comes from the first summary at the highest level: if the second and third
        // summaries share the top level, the second one's message is used.
        PriorityAlertSummary = _summaries.Where(x => x.AlertLevel == alertLevel).Select(x => x.PriorityAlertSummary)
            .FirstOrDefault();

        HasError = _summaries.Any(x => x.HasError);
        // The title and summary both come from the same first summary that has an error.
        ErrorTitle = _summaries.Where(x => x.HasError).Select(x => x.ErrorTitle).FirstOrDefault();
        ErrorSummary = _summaries.Where(x => x.HasError).Select(x => x.ErrorSummary).FirstOrDefault();
    }

    /// <summary>
    /// This is evaluated each time it is read, flattening the children's alerts in their order.
    /// </summary>
    public IEnumerable<SearchAlert> SearchAlerts => _summaries.SelectMany(x => x.SearchAlerts);

    public int NumOfParsedResults { get; }
    public int NumOfUnparsedResults { get; }
    public int NumOfPriorityAlerts { get; }
    public SearchAlertLevel AlertLevel { get; }
    public string PriorityAlertSummary { get; }
    public bool HasError { get; }
    public string ErrorTitle { get; }
    public string ErrorSummary { get; }


    public SearchAlertSummaryCollection WithAdditionalSummary(ISearchAlertSummary summary)
    {
        return new SearchAlertSummaryCollection(_summaries.Append(summary));
    }
}
