/*
 * Holds the session timing settings: online session length, how long before expiry to warn, the
 * inactivity timeout and how long offline access lasts. All four are required and kept as unparsed
 * strings, so a missing value makes deserialization fail.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Core
{
    public class CoreSpec
    {
        #region Properties

        [JsonProperty("onlineSessionDuration", Required = Required.Always)]
        public string OnlineSessionDuration { get; set; }

        [JsonProperty("onlineSessionExpiringSoonOffset", Required = Required.Always)]
        public string OnlineSessionExpiringSoonOffset { get; set; }

        [JsonProperty("inactivityTimeout", Required = Required.Always)]
        public string InactivityTimeout { get; set; }

        [JsonProperty("offlineAccessDuration", Required = Required.Always)]
        public string OfflineAccessDuration { get; set; }
        
        #endregion
    }
}
