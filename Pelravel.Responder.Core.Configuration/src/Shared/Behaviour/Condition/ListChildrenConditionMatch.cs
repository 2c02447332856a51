/*
 * Lists how a list-children condition matches: any, all or range, using the same strings as
 * ReferencedListItemsMatch.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;

public enum ListChildrenConditionMatch
{
	[EnumMember(Value = "any")] Any,
	[EnumMember(Value = "all")] All,
	[EnumMember(Value = "range")] Range
}
