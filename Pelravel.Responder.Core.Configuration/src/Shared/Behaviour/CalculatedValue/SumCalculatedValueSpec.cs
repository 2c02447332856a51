/*
 * A calculated value that sums one number, read at Path relative to each item, over the items of
 * the list at ListPath.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;

public class SumCalculatedValueSpec : BasePrimitiveCalculatedValueSpec
{
    [JsonProperty("type", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public override CalculatedValueType Type { get; } = CalculatedValueType.Sum;

    [JsonProperty("listPath", Required = Required.Always)]
    public string ListPath { get; set; } = null!;

    [JsonProperty("path", Required = Required.Always)]
    public string Path { get; set; } = null!;
}
