/*
 * Holds the saved state of one pending evidence upload so that it can be stored and reloaded. It
 * records the captured file, how far its upload has got, and how the file was imported.
 */
using Pelravel.Responder.Core.GatewayClients.EvidenceStream.Chunk;
using Pelravel.Responder.Core.GatewayClients.Generated.Evidence;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Upload;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Media.Internal.Upload.Storage;

public class SavedPendingUpload
{
    #region File Details

    public string Id { get; set; }

    public string FileName { get; set; }

    public DateTimeOffset StartTime { get; set; }

    public DateTimeOffset? EndTime { get; set; }

    public string MimeType { get; set; }

    #endregion

    #region Upload Details

    /// <summary>
    /// Stage is written as the enum member name rather than a number, so renaming an
    /// EvidenceUploadStage member stops existing stored records from reading back.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public EvidenceUploadStage Stage { get; set; }

    public string EvidenceId { get; set; }

    public long? CompletedChunksBytesSent { get; set; }

    public ICollection<ChunkLink> ChunkLinksRemaining { get; set; }

    public DateTimeOffset? UploadExpiryTime { get; set; }

    public IEnumerable<FileLocationDto> Locations { get; set; }

    #endregion

    #region Import Details

    public DateTimeOffset? ImportTime { get; set; }

    public string OriginalFileName { get; set; }

    public FileAttachmentSource? ImportMethod { get; set; }

    public long OrginalFileLengthInBytes { get; set; }

    #endregion
}
