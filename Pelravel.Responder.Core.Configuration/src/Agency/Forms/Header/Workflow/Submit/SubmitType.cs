/*
 * Submission channels, whose strings also serve as the ISubmitSpec discriminators.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Submit;

public enum SubmitType {
    [EnumMember(Value = "offline")]
    Offline,
    [EnumMember(Value = "online")]
    Online,
}
