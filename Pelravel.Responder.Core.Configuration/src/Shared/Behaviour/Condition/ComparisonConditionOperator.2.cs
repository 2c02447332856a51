/*
 * Operators for comparison conditions, serialized as their symbols, e.g. Le is written "<=" and Ne
 * is written "!=".
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition
{
    public enum ComparisonConditionOperator
    {
        [EnumMember(Value = "=")]
        Eq,
        [EnumMember(Value = "!=")]
        Ne,
        [EnumMember(Value = "<")]
        Lt,
        [EnumMember(Value = "<=")]
        Le,
        [EnumMember(Value = ">")]
        Gt,
        [EnumMember(Value = ">=")]
        Ge,
    }
}
