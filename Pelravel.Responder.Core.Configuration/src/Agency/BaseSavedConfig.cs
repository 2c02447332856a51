/*
 * Stores a saved agency config as raw JSON, together with its format and an up-to-date flag. It
 * returns the typed object only when both checks pass. The constructor turns the object into a
 * token, and GetConfig converts it back.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.Infrastructure.Util.Json;
using System;

namespace Pelravel.Responder.Core.Configuration.Models.Agency
{
    public class BaseSavedConfig<TDto>
    {
        public BaseSavedConfig()
        {
        }

        public BaseSavedConfig(TDto configDto, string format, bool isUpToDate)
        {
            SetConfig(configDto);
            IsUpToDate = isUpToDate;
            ConfigFormat = format;
        }

        public bool IsUpToDate { get; set; }

        [JsonProperty("SpecFormat")]
        public string ConfigFormat { get; set; }

        /// <summary>
        /// Private, but still read and written as "Spec", because JsonProperty makes Newtonsoft
        /// include it. It stays null when the config is built with a null value.
        /// </summary>
        [JsonProperty("Spec")]
        private JToken JsonConfig { get; set; }

        /// <summary>
        /// Checks freshness first, then requires an exact, case-sensitive format match, and throws
        /// FormatException if either fails. Each call returns a new object. The token leaves out
        /// the null values its properties ignore, so, like the storage wrapper, it is read back
        /// without the Required checks.
        /// </summary>
        public TDto GetConfig(string expectedFormat)
        {
            if (!IsUpToDate) throw new FormatException("Config is out-of-date");
            if (ConfigFormat != expectedFormat) throw new FormatException("Config is of unexpected format - expected " + expectedFormat + " but format was " + ConfigFormat);

            return JsonSerialize.DeserializeObject<TDto>(JsonConfig, true)!;
        }

        private void SetConfig(TDto value)
        {
            if (value != null)
                JsonConfig = JToken.FromObject(value);
        }
    }
}
