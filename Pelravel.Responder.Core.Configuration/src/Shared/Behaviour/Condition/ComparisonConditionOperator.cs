/*
 * Lists the six comparison operators, serialised as their symbols, such as "<=" for Le; Eq is 0
 * and so is the default.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;

public enum ComparisonConditionOperator
{
	[EnumMember(Value = "=")] Eq,
	[EnumMember(Value = "!=")] Ne,
	[EnumMember(Value = "<")] Lt,
	[EnumMember(Value = "<=")] Le,
	[EnumMember(Value = ">")] Gt,
	[EnumMember(Value = ">=")] Ge
}
