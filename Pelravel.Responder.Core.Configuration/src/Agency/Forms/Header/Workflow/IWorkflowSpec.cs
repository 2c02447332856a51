/*
 * Form workflows are read from JSON by "type": draftOnly, readOnly and complete pick the three
 * workflow classes and match the strings in WorkflowType, so both lists change together.
 */
using JsonSubTypes;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow;

[JsonConverter(typeof(JsonSubtypes), "type")]
[JsonSubtypes.KnownSubType(typeof(DraftOnlyWorkflowSpec), "draftOnly")]
[JsonSubtypes.KnownSubType(typeof(ReadOnlyWorkflowSpec), "readOnly")]
[JsonSubtypes.KnownSubType(typeof(CompleteWorkflowSpec), "complete")]
public interface IWorkflowSpec {
    WorkflowType Type { get; }
}
