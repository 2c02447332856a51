/*
 * A form saved in the version 2 shape, as the repository read it before the version 3 metadata:
 * the form with its version 2 metadata and the sync flags that UpgradeToV3 carries over.
 */
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.App.Services.Internal.Records.Repositories.V2Forms;

public class SavedFormV2
{
    public string ClientId { get; set; }

    public Form FormDto { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public SendStatus SendStatus { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public DeleteStatus DeleteStatus { get; set; }

    public DateTimeOffset? ExpiryDate { get; set; }

    public bool IsManagedByDistribution { get; set; }

    public bool IsRequiredForConflictResolution { get; set; }

    public bool IsOnServer { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public WorkspaceState WorkspaceState { get; set; }
}
