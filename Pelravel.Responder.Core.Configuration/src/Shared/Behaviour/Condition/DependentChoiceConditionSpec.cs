/*
 * Defines a dependent-choice condition whose members carry no JsonProperty attributes, so their
 * JSON names and required-ness follow the serializer's settings; Type is an expression body that
 * always returns DependentChoice.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;

public class DependentChoiceConditionSpec : IConditionSpec
{
    public ConditionType Type => ConditionType.DependentChoice;
    public string DependsOnPath { get; set; }
    public string FilteredBy { get; set; }
    public IChoiceFieldTypeCodeBinding CodeBinding { get; set; }
}
