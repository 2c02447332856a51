/*
 * Match modes for referenced-list-item conditions, using the same three strings as
 * ListChildrenConditionMatch.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition
{
    public enum ReferencedListItemsMatch
    {
        [EnumMember(Value = "any")]
        Any,
        [EnumMember(Value = "all")]
        All,
        [EnumMember(Value = "range")]
        Range,
    }
}
