/*
 * Reduces a set of alert levels to the most severe one.
 */
using Pelravel.Responder.App.Services.Search.Models;

namespace Pelravel.Responder.App.Services.Internal.Search.Extensions;

public static class SearchAlertLevelExtensions
{
    /// <summary>
    /// Missing ranks above Alert, and Alert above None. Missing returns at once, Alert is
    /// remembered, and None changes nothing. Null or empty input yields None, and any other enum
    /// value throws. Example: [None, Alert, None] gives Alert, while [Alert, Missing, x] returns
    /// Missing without reading x.
    /// </summary>
    public static SearchAlertLevel ToMaxAlertLevel(this IEnumerable<SearchAlertLevel> alertLevels)
    {
        if (alertLevels == null)
        {
            return SearchAlertLevel.None;
        }

        var maxLevel = SearchAlertLevel.None;
        foreach (var level in alertLevels)
        {
            switch (level)
            {
                case SearchAlertLevel.Missing:
                    return SearchAlertLevel.Missing;
                case SearchAlertLevel.Alert:
                    maxLevel = SearchAlertLevel.Alert;
                    break;
                case SearchAlertLevel.None:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        return maxLevel;
    }
}
