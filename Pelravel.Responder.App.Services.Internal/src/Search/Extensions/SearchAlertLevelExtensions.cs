/*
 * Reduces a set of alert levels to the most severe one.
 */
using Pelravel.Responder.App.Services.Search.Models;

namespace Pelravel.Responder.App.Services.Internal.Search.Extensions;

public static class SearchAlertLevelExtensions
{
    /// <summary>
    /// High ranks above Low, and Low above None. High returns at once, Low is remembered, and None
    /// changes nothing. Null or empty input yields None, and any other enum value throws. Example:
    /// [None, Low, None] gives Low, while [Low, High, x] returns High without reading x.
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
                case SearchAlertLevel.High:
                    return SearchAlertLevel.High;
                case SearchAlertLevel.Low:
                    maxLevel = SearchAlertLevel.Low;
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
