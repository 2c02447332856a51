/*
 * Points at a code table and at the binding in it that holds dates, with an optional filter
 * binding and filter value. Only codeTable and dateBinding are required when read; the filter
 * members may be absent.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue
{
    public class OffsetDaysHoliday
    {
        [JsonProperty("codeTable", Required = Required.Always)]
        public string CodeTable { get; set; }
        
        [JsonProperty("dateBinding", Required = Required.Always)]
        public string DateBinding { get; set; }

        [JsonProperty("filterBinding", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string FilterBinding { get; set; }

        [JsonProperty("filterValue", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ParameterSpec FilterValue { get; set; }
    }
}
