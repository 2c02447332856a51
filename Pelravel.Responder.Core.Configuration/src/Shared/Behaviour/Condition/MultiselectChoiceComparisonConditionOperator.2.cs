/*
 * Multiselect choice comparisons offer only equality and inequality, serialized as "=" and "!=".
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition
{
    public enum MultiselectChoiceComparisonConditionOperator
    {
        [EnumMember(Value = "=")]
        Eq,
        [EnumMember(Value = "!=")]
        Ne,
    }
}
