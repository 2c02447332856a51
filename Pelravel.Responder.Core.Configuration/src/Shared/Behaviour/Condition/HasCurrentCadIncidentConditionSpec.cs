/*
 * A condition that holds while the user has a current CAD incident.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;

public class HasCurrentCadIncidentConditionSpec : IConditionSpec
{
    [JsonProperty("type", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public ConditionType Type { get; set; } = ConditionType.HasCurrentCadIncident;
}
