using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue
{
    /// <summary>
    /// A <see cref="IParameterSpec"/> object, allowing for the specification of a parameter value for use by a <see cref="CalculatedValue"/>.
    /// </summary>
    public class ParameterSpec : IParameterSpec
    {
        /// <summary>
        /// Gets or sets the path to a member which contains the parameter value.
        /// </summary>
        [JsonProperty (PropertyName = "path", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Path { get; set; }

        /// <summary>
        /// Gets or sets the literal value to use as the parameter value.
        /// </summary>
        [JsonProperty (PropertyName = "value", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Value { get; set; }
    }
}
