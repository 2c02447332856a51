using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue
{
    /// <summary>
    /// An <see cref="Ioc"/> <see cref="Model"/> representing the components of the Copy Calculated Value object and its behaviors. Copies path and value
    /// properties from the object.
    /// </summary>
    public class CopyCalculatedValueSpec : BaseSimpleCalculatedValueSpec, ISimpleCalculatedValueSpec
    {
        /// <summary>
        /// Gets the <see cref="CalculatedValueType"/> of this <see cref="ICalculatedValueSpec"/>.
        /// </summary>
        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter (typeof(StringEnumConverter))]
        public override CalculatedValueType Type { get; } = CalculatedValueType.Copy;
    }
}
