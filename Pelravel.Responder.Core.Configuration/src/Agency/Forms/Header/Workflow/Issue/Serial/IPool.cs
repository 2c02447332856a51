/*
 * Serial pools are selected from JSON by "type": static maps to StaticPool and choose maps to
 * ChoosePool, matching the strings in PoolType.
 */
using JsonSubTypes;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Issue.Serial;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Issue.Serial;

[JsonConverter(typeof(JsonSubtypes), "type")]
[JsonSubtypes.KnownSubType(typeof(StaticPool), "static")]
[JsonSubtypes.KnownSubType(typeof(ChoosePool), "choose")]
public interface IPool {
    PoolType Type { get; }
}
