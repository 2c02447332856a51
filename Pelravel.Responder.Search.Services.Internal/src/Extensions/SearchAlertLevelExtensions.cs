/*
 * Reduces a sequence of alert levels to the highest one, ranking Critical above Warning above
 * None.
 */
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.Services.Internal.Extensions;

public static class SearchAlertLevelExtensions
{
    public static SearchAlertLevel ToMaxAlertLevel(this IEnumerable<SearchAlertLevel> alertLevels)
    {
        // A null sequence counts as no alerts.
        if (alertLevels == null)
        {
            return SearchAlertLevel.None;
        }

        var maxLevel = SearchAlertLevel.None;

        foreach (var searchAlertLevel in alertLevels)
        {
            switch (searchAlertLevel)
            {
                // Critical is the top level, so the scan stops at the first one found.
                case SearchAlertLevel.Critical:
                    return SearchAlertLevel.Critical;
                case SearchAlertLevel.Warning:
                    maxLevel = SearchAlertLevel.Warning;
                    break;
                case SearchAlertLevel.None:
                    break;
                default:
                    // An unknown value met before any Critical throws, whatever follows it.
                    throw new ArgumentOutOfRangeException();
            }
        }

        return maxLevel;
    }
}
