/*
 * Defines how conditions are read from JSON: each condition object's "type" property selects one
 * of sixteen concrete spec classes, and ConditionType lists the same sixteen strings for typed
 * code. Any property declared as IConditionSpec, such as a list item choice field's
 * IncludeItemCondition, is deserialized through this converter.
 */
using JsonSubTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.Extensions;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition
{
    /// <summary>
    /// Numeric values follow declaration order, with And as 0; inserting a member shifts every
    /// later value.
    /// </summary>
    public enum ConditionType
    {
        [EnumMember(Value = "and")]
        And,
        [EnumMember(Value = "or")]
        Or,
        [EnumMember(Value = "not")]
        Not,
        [EnumMember(Value = "listChildren")]
        ListChildren,
        [EnumMember(Value = "comparison")]
        Comparison,
        [EnumMember(Value = "populated")]
        Populated,
        [EnumMember(Value = "empty")]
        Empty,
        [EnumMember(Value = "multiselectChoiceComparison")]
        MultiselectChoiceComparison,
        [EnumMember(Value = "textFormat")]
        TextFormat,
        [EnumMember(Value = "in")]
        In,
        [EnumMember(Value = "referencedListItem")]
        ReferencedListItem,
        [EnumMember(Value = "referencedListItems")]
        ReferencedListItems,
        /// <summary>
        /// True and False are serialized as the strings "true" and "false", not as JSON booleans,
        /// so such a condition reads {"type": "true"}.
        /// </summary>
        [EnumMember(Value = "true")]
        True,
        [EnumMember(Value = "false")]
        False,
        [EnumMember(Value = "searchDestinationPermitted")]
        SearchDestinationPermitted,
        [EnumMember(Value = "fromBarcode")]
        FromBarcode,
    }

    /// <summary>
    /// Every key below matches a ConditionType string one for one; adding a kind needs a member
    /// there and an entry here, e.g. "multiselectChoiceComparison" maps to
    /// MultiselectChoiceComparisonSpec.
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
    public interface IConditionSpec
    {
        ConditionType Type { get; }
    }
}
