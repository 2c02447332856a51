/*
 * Carries a signature's drawing area size and its strokes as nested integer arrays, for JSON with
 * camel-case keys. Strokes has no initial value, so a default instance holds null.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Value;

/// <summary>
/// Represents an actual user-specified value.
/// </summary>
public struct SignatureValue
{
    [JsonProperty("availableWidth")]
    public int AvailableWidth { get; set; }

    [JsonProperty("availableHeight")]
    public int AvailableHeight { get; set; }

    [JsonProperty("strokes")]
    public int[][][] Strokes { get; set; }
}
