/*
 * Decides whether a gateway records form is an incident by mapping its category and reading that
 * category's incident flag.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.Records.Services.Utils;

public static class IncidentRecordFormDtoExtensions
{
    public static bool IsAnyIncidentRecord(this Form form)
    {
        // A missing Meta gives a null category, which is still passed on to ToUnderstoodCategory
        // instead of ending early.
        return (form.Meta?.FormCategory).ToUnderstoodCategory().ToFormInfo().IncidentInfo.IsIncident;
    }
}
