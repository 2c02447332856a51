/*
 * Wraps the pool, fixed or chosen by condition, that a ticket's serial number comes from.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Pools;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Issue.Serial;

public class FormSerialNumber()
{
    [JsonProperty("pool", Required = Required.DisallowNull)]
    public IPool Pool { get; set; } = null!;
}
