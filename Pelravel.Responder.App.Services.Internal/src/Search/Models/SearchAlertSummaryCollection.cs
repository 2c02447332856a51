/*
 * Combines several alert summaries into one read-only summary, so that one object can stand for a
 * whole response or a whole database. Counts, the error flag and the highest alert level are
 * computed once in the constructor from the summaries passed in. SearchAlerts is instead rebuilt
 * from the stored copy on every read. Adding a summary never changes an instance:
 * WithAdditionalSummary builds a new collection and recomputes everything.
 */
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.Services.Internal.Search.Extensions;

namespace Pelravel.Responder.App.Services.Internal.Search.Models;

public class SearchAlertSummaryCollection(IEnumerable<ISearchAlertSummary>? summaries = null) : ISearchAlertSummary
{
    private readonly List<ISearchAlertSummary> _summaries = summaries != null ? [..summaries] : [];

    public IEnumerable<SearchAlert> SearchAlerts => _summaries.SelectMany(x => x.SearchAlerts);

    /// <summary>
    /// Totals add up across members: two members with 3 and 2 parsed results give 5. With no
    /// summaries the total is 0.
    /// </summary>
    public int NumOfParsedResults { get; } = summaries?.Sum(x => x.NumOfParsedResults) ?? 0;

    public int NumOfUnparsedResults { get; } = summaries?.Sum(x => x.NumOfUnparsedResults) ?? 0;
    public int NumOfPriorityAlerts { get; } = summaries?.Sum(x => x.NumOfPriorityAlerts) ?? 0;

    public SearchAlertLevel AlertLevel { get; } = (summaries?.Select(x => x.AlertLevel) ?? []).ToMaxAlertLevel();
    /// <summary>
    /// Uses the text of the first member whose level equals the highest level. With no summaries
    /// this is null despite the non-null type.
    /// </summary>
    public string PriorityAlertSummary { get; } = summaries?
        .Where(x => x.AlertLevel == (summaries?.Select(y => y.AlertLevel) ?? []).ToMaxAlertLevel())
        .Select(x => x.PriorityAlertSummary)
        .FirstOrDefault()!;
    public bool HasError { get; } = summaries?.Any(x => x.HasError) ?? false;

    /// <summary>
    /// Both error fields come from the first member that has an error, so they describe the same
    /// failure. They are null when no member has one.
    /// </summary>
    public string ErrorTitle { get; } = summaries?.Where(x => x.HasError).Select(x => x.ErrorTitle).FirstOrDefault()!;
    public string ErrorSummary { get; } = summaries?.Where(x => x.HasError).Select(x => x.ErrorSummary).FirstOrDefault()!;

    public SearchAlertSummaryCollection WithAdditionalSummary(ISearchAlertSummary summary)
    {
        return new SearchAlertSummaryCollection(_summaries.Append(summary));
    }
}
