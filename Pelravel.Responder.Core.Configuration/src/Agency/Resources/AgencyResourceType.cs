/*
 * Kinds of agency resource, each with its own JSON string; ClientSpec is numbered 0 and is the
 * default.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Resources;

public enum AgencyResourceType {
    [EnumMember(Value = "clientSpec")]
    ClientSpec,
    [EnumMember(Value = "printTemplate")]
    PrintTemplate,
    [EnumMember(Value = "printResource")]
    PrintResource,
}
