/*
 * Offers only = and != for multiselect choices, with the same names and integer values, Eq 0 and
 * Ne 1, as ComparisonConditionOperator.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;

public enum MultiselectChoiceComparisonConditionOperator
{
	[EnumMember(Value = "=")] Eq,
	[EnumMember(Value = "!=")] Ne
}
