using Newtonsoft.Json;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Value;

/// <summary>
/// Represents a user-specified photo, serialized to disk.
/// </summary>
public struct PhotoValue
{
    /// <summary>
    /// The unique ID for this photo within the local form, <see cref="IPhotoForm"/>.
    /// </summary>
    [JsonProperty("id")]
    public string? Id { get; set; }

    /// <summary>
    /// If this entry references an attachment held by another form.
    /// </summary>
    [JsonProperty("attachmentId")]
    public string? AttachmentId { get; set; }

    /// <summary>
    /// The file name reported by the device when the photo was taken. Unique within the device.
    /// (Not the file name on RR, see <see cref="IPhoto.GetDeviceStoredFilename"/>).
    /// </summary>
    [JsonProperty("evidenceId")]
    public string? EvidenceId { get; set; }

    /// <summary>
    /// The IANA content type of the underlying image/video.
    /// </summary>
    [JsonProperty("contentType")]
    public string? ContentType { get; set; }

    /// <summary>
    /// The user-specified photo category that best describes this photo.
    /// </summary>
    [JsonProperty("category")]
    public string? Category { get; set; }
}
