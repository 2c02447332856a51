/*
 * Records-search parameter kinds, serialized as choice, date or text; Choice is 0.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Product.RmsSearch.Parameters;

public enum ParameterKind {
    [EnumMember(Value = "choice")]
    Choice,
    [EnumMember(Value = "date")]
    Date,
    [EnumMember(Value = "text")]
    Text,
}
