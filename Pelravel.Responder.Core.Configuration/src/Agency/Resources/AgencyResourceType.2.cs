/*
 * Kinds of agency resource, numbered 0 to 2 in order, each with a camelCase wire name.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.Resources;

using System.Runtime.Serialization;

public enum AgencyResourceType
{
    [EnumMember(Value = "clientSpec")]
    ClientSpec,

    [EnumMember(Value = "printTemplate")]
    PrintTemplate,

    [EnumMember(Value = "printResource")]
    PrintResource
}
