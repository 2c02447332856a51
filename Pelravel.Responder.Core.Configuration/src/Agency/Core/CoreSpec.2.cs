using Pelravel.Responder.Core.Configuration.Json.Properties;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Core;

/// <summary>
/// Represents the Core specification containing session timeout and related settings.
/// </summary>
public class CoreSpec
{
    /// <summary>
    /// The total duration an online session remains valid.
    /// </summary>
    [JsonProperty("onlineSessionDuration", Required = Required.Always)]
    public string OnlineSessionDuration { get; set; }

    /// <summary>
    /// The offset before session expiry to trigger a "session expiring soon" warning.
    /// </summary>
    [JsonProperty("onlineSessionExpiringSoonOffset", Required = Required.Always)]
    public string OnlineSessionExpiringSoonOffset { get; set; }

    /// <summary>
    /// The duration of inactivity before auto-logout.
    /// </summary>
    [JsonProperty("inactivityTimeout", Required = Required.Always)]
    public string InactivityTimeout { get; set; }

    /// <summary>
    /// The duration for which offline access is permitted after login.
    /// </summary>
    [JsonProperty("offlineAccessDuration", Required = Required.Always)]
    public string OfflineAccessDuration { get; set; }
}
