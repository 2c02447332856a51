/*
 * Represents one highlight in a search response. Its gateway highlight level is mapped to an alert
 * level once, at construction, and its text can be annotated with how many positions it covers.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;

namespace Pelravel.Responder.App.Services.Search.Models;

public class ResponseHighlight
{
    public ResponseHighlight(HighlightLevel level)
    {
        Level = level;

        // Critical maps to High, High and Medium both map to Low, and any other level maps to
        // None.
        AlertLevel = Level switch
        {
            HighlightLevel.Critical => SearchAlertLevel.High,
            HighlightLevel.High => SearchAlertLevel.Low,
            HighlightLevel.Medium => SearchAlertLevel.Low,
            _ => SearchAlertLevel.None
        };
    }

    public HighlightLevel Level { get; }
    public string Text { get; init; }
    public ICollection<LineHighlightPosition> Positions { get; init; }

    /// <summary>
    /// With more than one position, the resource format is filled with the text and the count.
    /// Positions must be set before this is read.
    /// </summary>
    public string TextWithCount => Positions.Count > 1
        ? string.Format(Resources.Infrastructure_BracketSubText, Text, Positions.Count)
        : Text;
    public SearchAlertLevel AlertLevel { get; }
}
