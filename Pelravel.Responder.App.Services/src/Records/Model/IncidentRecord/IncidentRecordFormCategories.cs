/*
 * String keys naming the form categories for incident records, read-only incident records, law
 * incidents and calls for service.
 */
namespace Pelravel.Responder.App.Services.Records.Model.IncidentRecord;

public static class IncidentRecordFormCategories
{
    public const string IncidentRecordCategory = "incidentRecord";
    public const string ReadOnlyIncidentRecordCategory = "readOnlyIncidentRecord";
    public const string LawIncidentCategory = "lawIncident";
    public const string CallForServiceCategory = "callForService";
}
