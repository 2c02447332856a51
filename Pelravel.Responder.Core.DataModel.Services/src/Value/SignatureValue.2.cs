/*
 * Holds a captured signature's drawing-area size and strokes, serialized by Newtonsoft.Json with
 * the strokes as three levels of nested JSON arrays.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Value
{
    public struct SignatureValue
    {
        [JsonProperty("availableWidth")]
        public int AvailableWidth { get; set; }

        [JsonProperty("availableHeight")]
        public int AvailableHeight { get; set; }

        [JsonProperty("strokes")]
        public int[][][] Strokes { get; set; }
    }
}
