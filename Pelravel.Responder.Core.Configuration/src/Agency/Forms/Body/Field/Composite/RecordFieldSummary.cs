/*
 * Holds the optional title and subtitle specs used to summarise a record field, read back through
 * IRecordFieldSummary. Both are left out of the JSON when null, so either can be null after
 * deserialization.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Title;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Composite
{
    public class RecordFieldSummary : Pelravel.Responder.Core.Configuration.Models.Shared.Field.Summary.IRecordFieldSummary
    {
        #region Properties

        [JsonProperty("title", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ITitleSpec Title { get; set; }

        [JsonProperty("subtitle", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ITitleSpec Subtitle { get; set; }

        #endregion

        public RecordFieldSummary() { }
    }
}
