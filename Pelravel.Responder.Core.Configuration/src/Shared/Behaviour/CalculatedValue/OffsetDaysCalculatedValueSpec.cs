/*
 * Configures a date offset from a required start date and a required number of days, each a
 * ParameterSpec given by path or literal value. Weekend days and a holiday lookup are optional.
 * Overwrite comes from the base class, and Type is fixed at OffsetDays.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue
{
    public class OffsetDaysCalculatedValueSpec : BasePrimitiveCalculatedValueSpec, IPrimitiveCalculatedValueSpec
    {
        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public override CalculatedValueType Type { get; } = CalculatedValueType.OffsetDays;

        /// <summary>
        /// Optional: stays null when absent, and a null is omitted on write.
        /// </summary>
        [JsonProperty("holiday", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public OffsetDaysHoliday Holiday { get; set; }

        [JsonProperty("numberOfDays", Required = Required.Always)]
        public ParameterSpec NumberOfDays { get; set; }

        [JsonProperty("startDate", Required = Required.Always)]
        public ParameterSpec StartDate { get; set; }

        [JsonProperty("weekendDays", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ParameterSpec WeekendDays { get; set; }
    }
}
