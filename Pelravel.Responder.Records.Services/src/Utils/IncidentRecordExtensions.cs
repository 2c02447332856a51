/*
 * Classifies forms as incident records by matching their metadata category string against fixed
 * names, and maps a form spec's category to the incident record type it supports. Every IForm
 * check goes through one private helper that reads the category from MetaData. The simple checks
 * combine into broader ones.
 */
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;

namespace Pelravel.Responder.Records.Services.Utils;

public static class IncidentRecordExtensions
{
    public static bool IsIncidentRecord(this IForm form)
    {
        // String == is ordinal and case-sensitive, so only this exact spelling matches.
        return form.GetFormCategory() == "incidentRecord";
    }

    public static bool IsReadonlyIncidentRecord(this IForm form)
    {
        return form.GetFormCategory() == "readOnlyIncidentRecord";
    }

    public static bool IsLawIncident(this IForm form)
    {
        return form.GetFormCategory() == "lawIncident";
    }

    public static bool IsCallForService(this IForm form)
    {
        return form.GetFormCategory() == "callForService";
    }

    public static bool IsSimpleIncidentRecord(this IForm form)
    {
        return form.IsIncidentRecord() || form.IsReadonlyIncidentRecord();
    }

    public static bool IsAnyIncidentRecord(this IForm form)
    {
        // The broadest IForm check: the two simple categories plus law incident and call for
        // service.
        return form.IsSimpleIncidentRecord() || form.IsLawIncident() || form.IsCallForService();
    }

    /*
     * Categories may not yet be known for Time Sheet forms, in which case this returns false.
     */
    public static bool IsAnyIncidentRecord(this Core.GatewayClients.Generated.Records.Form form)
    {
        // A missing Meta gives a null category, which matches none of the four names, so the
        // result is false.
        return form.Meta?.FormCategory is "incidentRecord" or "lawIncident" or "readOnlyIncidentRecord" or "callForService";
    }

    public static IncidentRecordType DetermineSupportedIncidentRecordType(this FormSpec? formSpec)
    {
        // A null spec, or a category with no mapping here, falls through to None.
        return formSpec?.Category switch
        {
            FormCategory.Incident => IncidentRecordType.Full,
            FormCategory.LiteIncident => IncidentRecordType.Simple,
            FormCategory.ReadOnlyIncident => IncidentRecordType.ReadonlySimple,
            FormCategory.CallForService => IncidentRecordType.CallForService,
            _ => IncidentRecordType.None
        };
    }

    private static string GetFormCategory(this IForm form)
    {
        // Meta is always populated by RMS
        return form.MetaData.FormCategoryString;
    }
}
