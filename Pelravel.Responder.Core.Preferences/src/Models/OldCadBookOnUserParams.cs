/*
 * Keeps the earlier book-on shape, where coverageArea is a single string rather than a collection
 * and a flag asks to remove a previous session.
 */
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace Pelravel.Responder.Core.Preferences.Models;

public class OldCadBookOnUserParams
{
    [JsonProperty("callsign")]
    public string UnitNumber { get; set; }

    [JsonProperty("role")]
    public string RoleId { get; set; }

    [JsonProperty("coverageArea")]
    public string CoverageAreaId { get; set; }

    [JsonProperty("isRemovePreviousSession")]
    public bool IsRemovePreviousSession { get; set; }
}
