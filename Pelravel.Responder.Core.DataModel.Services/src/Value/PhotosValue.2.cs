/*
 * Wraps a photo list so it serializes as a JSON object with a "photos" array.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Value
{
    public struct PhotosValue
    {
        [JsonProperty("photos")]
        public ICollection<PhotoValue> Photos { get; set; }
    }
}
