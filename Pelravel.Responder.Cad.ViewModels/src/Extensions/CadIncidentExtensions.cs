/*
 * Builds a one-line location summary from the incident's common place name, full address text and
 * area display string. Null-conditional access means a missing location or address gives blanks
 * instead of failing.
 */
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using System.Text;

namespace Pelravel.Responder.Cad.ViewModels.Extensions;

public static class CadIncidentExtensions
{
    public static string MakeLongSummary(this ICadIncident cadIncident)
    {
        var commonPlace = cadIncident.Location?.Address?.CommonPlace;
        var fullText = cadIncident.Location?.Address?.FullText;
        var area = cadIncident.Area.ToDisplayString();

        var summaryElements = new StringBuilder();

        if (!string.IsNullOrWhiteSpace(commonPlace))
        {
            summaryElements.Append(commonPlace);
            summaryElements.Append(", ");
        }

        // A null full text appends nothing, so a place name alone gives e.g. "Park, ".
        summaryElements.Append(fullText);

        if (!string.IsNullOrWhiteSpace(area))
        {
            // Example: "Park", "1 Main St" and area "North" give "Park, 1 Main St (North)".
            summaryElements.Append($" ({area})");
        }

        return summaryElements.ToString();
    }
}
