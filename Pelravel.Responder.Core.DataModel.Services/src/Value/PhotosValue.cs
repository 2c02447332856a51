/*
 * Wraps a photo collection for JSON under the key "photos"; the collection may be null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Value;

/// <summary>
/// Represents a list of photos in this form.
/// </summary>
public struct PhotosValue
{
    [JsonProperty("photos")]
    public ICollection<PhotoValue>? Photos { get; set; }
}
