using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue
{
    /// <summary>
    /// An <see cref="Ioc"/> <see cref="Model"/> representing the components of the ToString Calculated Value object and its behaviors. 
    /// </summary>
    public class ToStringCalculatedValueSpec : BaseSimpleCalculatedValueSpec, ISimpleCalculatedValueSpec
    {
        #region Properties

        /// <summary>
        /// Gets the <see cref="CalculatedValueType"/> of this <see cref="ICalculatedValueSpec"/>.
        /// </summary>
        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter (typeof(StringEnumConverter))]
        public override CalculatedValueType Type { get; } = CalculatedValueType.ToStringCalc;

        /// <summary>
        /// Gets or sets a string format that should be applied to the value. This should be a .NET format string, such as 'dd/MM/yyyy'.
        /// </summary>
        [JsonProperty("format", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Format { get; set; }

        #endregion
    }
}
