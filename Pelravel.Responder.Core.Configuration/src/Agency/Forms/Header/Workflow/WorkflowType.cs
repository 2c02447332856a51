/*
 * Workflow kinds, also used as the IWorkflowSpec discriminators; DraftOnly is numbered 0 and is
 * the default value.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow;

public enum WorkflowType {
    [EnumMember(Value = "draftOnly")]
    DraftOnly,
    [EnumMember(Value = "readOnly")]
    ReadOnly,
    [EnumMember(Value = "complete")]
    Complete,
}
