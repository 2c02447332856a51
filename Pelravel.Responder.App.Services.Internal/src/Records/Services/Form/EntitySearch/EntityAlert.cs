/*
 * Copies the id, level and additional information of a records-system alert into an immutable
 * entity alert.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form.EntitySearch;

public class EntityAlert : IEntityAlert
{
    public EntityAlert(Alert alert)
    {
        Id = alert.Id;
        Level = alert.Level;
        AdditionalInformation = alert.AdditionalInformation;
    }
    public string Id { get; }
    public double? Level { get; }
    public string AdditionalInformation { get; }
}
