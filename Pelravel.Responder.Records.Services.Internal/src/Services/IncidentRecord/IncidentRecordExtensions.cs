/*
 * Text filter for search: blank text and null records never match; otherwise the record's own
 * ContainsText decides.
 */
using Pelravel.Responder.Records.Services.Model.IncidentRecord;

namespace Pelravel.Responder.Records.Services.Internal.Services.IncidentRecord;

public static class IncidentRecordExtensions
{
    public static bool FilterForSearch(this IIncidentRecord record, string searchText)
    {
        if (string.IsNullOrWhiteSpace(searchText))
            return false;
        
        return record?.ContainsText(searchText) == true;
    }
}
