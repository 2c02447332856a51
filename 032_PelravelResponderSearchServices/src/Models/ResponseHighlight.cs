using System.Collections.Generic;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;

namespace Pelravel.Responder.Search.Services.Models;

public class ResponseHighlight
{
    public ResponseHighlight(HighlightLevel level)
    {
        Level = level;

        AlertLevel = Level switch
        {
            HighlightLevel.Rms => SearchAlertLevel.High,
            HighlightLevel.Priority => SearchAlertLevel.Low,
            HighlightLevel.LowPriority => SearchAlertLevel.Low,
            _ => SearchAlertLevel.None
        };
    }

    public HighlightLevel Level { get; }
    public string Text { get; init; }
    public ICollection<LineHighlightPosition> Positions { get; init; }

    public string TextWithCount => Positions.Count > 1
        ? string.Format(Resources.Infrastructure_BracketSubText, Text, Positions.Count)
        : Text;
    public SearchAlertLevel AlertLevel { get; }
}
