/*
 * A null or blank search text matches nothing; otherwise the record's ContainsText decides, and a
 * null record never matches.
 */
using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.IncidentRecord;

public static class IncidentRecordExtensions
{
    public static bool FilterForSearch(this IIncidentRecord? record, string? searchText)
    {
        if (string.IsNullOrWhiteSpace(searchText))
            return false;

        return record?.ContainsText(searchText) ?? false;
    }
}
