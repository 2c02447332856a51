/*
 * Lists any, all and range matching for referenced list items, with the same strings and order as
 * ListChildrenConditionMatch.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;

public enum ReferencedListItemsMatch
{
	[EnumMember(Value = "any")] Any,
	[EnumMember(Value = "all")] All,
	[EnumMember(Value = "range")] Range
}
