/*
 * Holds a stored value as a raw JSON token plus a version string, so upgrade code can rewrite the
 * JSON before deserializing it into whichever type it chooses.
 */
using Pelravel.Responder.Infrastructure.Util.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Pelravel.Responder.Infrastructure.Storage.Repositories.Model
{
    public class UpgradableVersionedWrapper
    {
        public UpgradableVersionedWrapper(object value, string version)
        {
            SetValue(value);
            Version = version;
        }

        public string Version { get; set; }

        /// <summary>
        /// Private, so only the JsonProperty attribute exposes it to Newtonsoft, under the name
        /// Value.
        /// </summary>
        [JsonProperty("Value")]
        private JToken JsonValue { get; set; }

        public T GetValue<T>()
        {
            return JsonSerialize.DeserializeObject<T>(JsonValue, true);
        }

        /// <summary>
        /// The Action form edits the token in place, while the Func form replaces it, which also
        /// works when the root token itself must change.
        /// </summary>
        public void ConvertJson(Action<JToken> jsonConverter)
        {
            jsonConverter(JsonValue);
        }

        public void ConvertJson(Func<JToken, JToken> jsonConverter)
        {
            JsonValue = jsonConverter(JsonValue);
        }

        private void SetValue(object value)
        {
            JsonValue = JsonSerialize.SerializeObjectToJToken(value, true);
        }
    }
}
