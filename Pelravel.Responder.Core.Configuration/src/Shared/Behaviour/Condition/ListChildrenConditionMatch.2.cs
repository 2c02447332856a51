/*
 * Match modes any, all and range for list-children conditions, serialized lowercase.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition
{
    public enum ListChildrenConditionMatch
    {
        [EnumMember(Value = "any")]
        Any,
        [EnumMember(Value = "all")]
        All,
        [EnumMember(Value = "range")]
        Range,
    }
}
