/*
 * Declares the root of all conditions and lets JsonSubtypes turn each JSON object into one of
 * nineteen concrete condition classes by its "type" string. Combinators such as "and", "or" and
 * "not" are registered alongside tests such as "comparison" or "populated". All of them go through
 * this single converter, so any property typed IConditionSpec is resolved the same way.
 */
using JsonSubTypes;

using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;

/// <summary>
/// A "type" string absent from this list has no class to map to. Adding a condition means
/// registering it here and adding the same string to ConditionType.
/// </summary>
[JsonConverter(typeof(JsonSubtypes), "type")]
[JsonSubtypes.KnownSubType(typeof(AndConditionSpec), "and")]
[JsonSubtypes.KnownSubType(typeof(OrConditionSpec), "or")]
[JsonSubtypes.KnownSubType(typeof(NotConditionSpec), "not")]
[JsonSubtypes.KnownSubType(typeof(ListChildrenConditionSpec), "listChildren")]
[JsonSubtypes.KnownSubType(typeof(ComparisonConditionSpec), "comparison")]
[JsonSubtypes.KnownSubType(typeof(PopulatedConditionSpec), "populated")]
[JsonSubtypes.KnownSubType(typeof(EmptyConditionSpec), "empty")]
[JsonSubtypes.KnownSubType(typeof(MultiselectChoiceComparisonSpec), "multiselectChoiceComparison")]
[JsonSubtypes.KnownSubType(typeof(TextFormatConditionSpec), "textFormat")]
[JsonSubtypes.KnownSubType(typeof(InConditionSpec), "in")]
[JsonSubtypes.KnownSubType(typeof(ReferencedListItemConditionSpec), "referencedListItem")]
[JsonSubtypes.KnownSubType(typeof(ReferencedListItemsConditionSpec), "referencedListItems")]
[JsonSubtypes.KnownSubType(typeof(TrueConditionSpec), "true")]
[JsonSubtypes.KnownSubType(typeof(FalseConditionSpec), "false")]
[JsonSubtypes.KnownSubType(typeof(SearchDestinationPermittedConditionSpec), "searchDestinationPermitted")]
[JsonSubtypes.KnownSubType(typeof(FromBarcodeConditionSpec), "fromBarcode")]
[JsonSubtypes.KnownSubType(typeof(HasCurrentCadIncidentConditionSpec), "hasCurrentCadIncident")]
[JsonSubtypes.KnownSubType(typeof(LinkQueriesToCadIncidentsPermissionConditionSpec), "linkQueriesToCadIncidentsPermission")]
[JsonSubtypes.KnownSubType(typeof(DependentChoiceConditionSpec), "dependentChoice")]
public interface IConditionSpec
{
	// Type is typed by ConditionType, whose nineteen strings equal the ones registered above.
	ConditionType Type { get; }
}
