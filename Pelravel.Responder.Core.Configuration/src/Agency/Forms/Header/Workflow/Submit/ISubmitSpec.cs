/*
 * Submit specs are chosen from JSON by "type", either offline or online, matching SubmitType. Each
 * spec also states through Mode whether submitting is optional or required.
 */
using JsonSubTypes;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Submit;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Submit;

[JsonConverter(typeof(JsonSubtypes), "type")]
[JsonSubtypes.KnownSubType(typeof(OfflineSubmitSpec), "offline")]
[JsonSubtypes.KnownSubType(typeof(OnlineSubmitSpec), "online")]
public interface ISubmitSpec {
    SubmitType Type { get; }
    SubmitMode Mode { get; }
}
