/*
 * A condition that holds while the user's CAD permission to link queries to incidents equals the
 * given permission.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;

public class LinkQueriesToCadIncidentsPermissionConditionSpec : IConditionSpec
{
    [JsonProperty("type", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public ConditionType Type { get; set; } = ConditionType.LinkQueriesToCadIncidentsPermission;

    [JsonProperty("permission", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public LinkQueriesToCadIncidentsPermission Permission { get; set; }
}
