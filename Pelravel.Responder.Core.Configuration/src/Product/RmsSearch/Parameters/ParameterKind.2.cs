/*
 * Kinds of parameter for a records search, each with its camelCase wire name.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.RmsSearch.Parameters;

using System.Runtime.Serialization;

public enum ParameterKind
{
    [EnumMember(Value = "choice")]
    Choice,

    [EnumMember(Value = "date")]
    Date,

    [EnumMember(Value = "text")]
    Text
}
