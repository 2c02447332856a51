/*
 * A FormSpec read from deprecatedForms, so it carries every required form key plus an optional
 * replacement form name.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms;

/// <summary>
/// Specifies how a tenant / agency deprecates a form via package onboarding
/// </summary>
public class DeprecatedFormSpec : FormSpec
{
    [JsonProperty("replacementForm", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public string? ReplacementForm { get; set; } = null!;
}
