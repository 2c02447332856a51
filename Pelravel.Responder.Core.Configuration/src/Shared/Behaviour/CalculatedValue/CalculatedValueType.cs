/*
 * Lists the calculated-value types, matching one for one the "type" strings registered on
 * ICalculatedValueSpec.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;

public enum CalculatedValueType
{
	[EnumMember(Value = "ageFromDateOfBirth")] AgeFromDateOfBirth,
	[EnumMember(Value = "choose")] Choose,
	[EnumMember(Value = "condition")] Condition,
	[EnumMember(Value = "copy")] Copy,
	/// <summary>
	/// The member name Lookup differs from its JSON string "lookupCode", as ToStringCalc does from
	/// "toString"; JSON uses only the string.
	/// </summary>
	[EnumMember(Value = "lookupCode")] Lookup,
	[EnumMember(Value = "offsetDays")] OffsetDays,
	[EnumMember(Value = "toString")] ToStringCalc,
	[EnumMember(Value = "sum")] Sum
}
