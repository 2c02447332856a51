using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Upload;
using Pelravel.Responder.Core.GatewayClients.EvidenceStream.Chunk;
using Pelravel.Responder.Core.GatewayClients.Generated.Evidence;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Media.Internal.Upload.Storage;

public class SavedPendingUpload
{
    #region General
      public string Id { get; set; }
      public string FileName { get; set; }
      public DateTimeOffset StartTime { get; set; }
      public DateTimeOffset? EndTime { get; set; }
      public string MimeType { get; set; }
      [JsonConverter(typeof(StringEnumConverter))]
      public EvidenceUploadStage Stage { get; set; }
      public string EvidenceId { get; set; }
    #endregion
    #region Chunked File Upload
      public long? CompletedChunksBytesSent { get; set; }
      public ICollection<ChunkLink> ChunkLinksRemaining { get; set; }
    #endregion
    #region Upload Expiry
      public DateTimeOffset? UploadExpiryTime { get; set; }
      public IEnumerable<FileLocationDto>? Locations { get; set; }
    #endregion
    #region Import IAttachment Metadata
      public DateTimeOffset? ImportTime { get; set; }
      public string OriginalFileName { get; set; }
      public FileAttachmentSource? ImportMethod { get; set; }
      public long OrginalFileLengthInBytes { get; set;  }
    #endregion
}
