/*
 * Names the nineteen condition types, each matching one for one a "type" string registered on
 * IConditionSpec, so the two lists must change together.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;

/// <summary>
/// Member order sets the integer values, from And at 0 to DependentChoice at 18.
/// </summary>
public enum ConditionType
{
	[EnumMember(Value = "and")] And,
	[EnumMember(Value = "or")] Or,
	[EnumMember(Value = "not")] Not,
	[EnumMember(Value = "listChildren")] ListChildren,
	[EnumMember(Value = "comparison")] Comparison,
	[EnumMember(Value = "populated")] Populated,
	[EnumMember(Value = "empty")] Empty,
	[EnumMember(Value = "multiselectChoiceComparison")] MultiselectChoiceComparison,
	[EnumMember(Value = "textFormat")] TextFormat,
	[EnumMember(Value = "in")] In,
	[EnumMember(Value = "referencedListItem")] ReferencedListItem,
	[EnumMember(Value = "referencedListItems")] ReferencedListItems,
	/// <summary>
	/// True and False carry the string values "true" and "false", so in JSON they appear as quoted
	/// type names rather than as boolean literals.
	/// </summary>
	[EnumMember(Value = "true")] True,
	[EnumMember(Value = "false")] False,
	[EnumMember(Value = "searchDestinationPermitted")] SearchDestinationPermitted,
	[EnumMember(Value = "fromBarcode")] FromBarcode,
	[EnumMember(Value = "hasCurrentCadIncident")] HasCurrentCadIncident,
	[EnumMember(Value = "linkQueriesToCadIncidentsPermission")] LinkQueriesToCadIncidentsPermission,
	[EnumMember(Value = "dependentChoice")] DependentChoice
}
