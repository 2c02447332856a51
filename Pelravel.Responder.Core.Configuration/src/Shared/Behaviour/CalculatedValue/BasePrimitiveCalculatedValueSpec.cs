using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue
{
    /// <summary>
    /// An <see cref="Ioc"/> <see cref="Model"/> representing the components of the Calculated Value object and its behaviors.
    /// </summary>
    public abstract class BasePrimitiveCalculatedValueSpec : IPrimitiveCalculatedValueSpec
    {
        #region Properties

        /// <summary>
        /// Gets the <see cref="CalculatedValueType"/> of this <see cref="ICalculatedValueSpec"/>.
        /// </summary>
        public abstract CalculatedValueType Type { get; }

        /// <summary>
        /// Gets or sets the manner in which an existing value should be overwritten with the calculated value.
        /// </summary>
        [JsonProperty("overwrite", Required = Required.Always)]
        [JsonConverter (typeof(StringEnumConverter))]
        public CalculatedValueOverwrite Overwrite { get; set; }

        #endregion
    }
}
