/*
 * Defines the JSON shapes, read and written with Newtonsoft.Json, for evidence file records,
 * upload chunks, tags, import details and capture locations. Each JsonProperty attribute sets the
 * wire name and whether the member must be present. A Required.Always member makes deserialization
 * throw when it is missing or null. Optional members are nullable and are left out of the output
 * when null. Every type except FileLocationDto collects JSON members it doesn't name into a lazily
 * created AdditionalProperties dictionary and writes them back out, so they survive a round trip.
 * Types nest: FileDataDto and EvidenceFileDto both hold ImportMetadataDto, and FileDataDto holds
 * FileLocationDto entries.
 */
namespace Pelravel.Responder.Core.GatewayClients.Generated.Evidence;

using System = global::System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
public class FileDataDto
{
    /// <summary>
    /// Stays null until AdditionalProperties is first read, so an object with no extra members
    /// allocates no dictionary.
    /// </summary>
    private IDictionary<string, object?>? _additionalProperties;

    [JsonProperty("name", Required = Required.Always)]
    public string Name { get; set; } = default!;

    [JsonProperty("size", Required = Required.Always)]
    public long Size { get; set; }

    [JsonProperty("mimeType", Required = Required.Always)]
    public string MimeType { get; set; } = default!;

    [JsonProperty("attachmentId", Required = Required.Always)]
    public string AttachmentId { get; set; } = default!;

    /// <summary>
    /// A non-nullable DateTimeOffset that is built in code but never set still serializes, as
    /// default(DateTimeOffset), because Required.Always only rejects a missing or null value.
    /// </summary>
    [JsonProperty("startTime", Required = Required.Always)]
    public System.DateTimeOffset StartTime { get; set; }

    /// <summary>
    /// When null, the "endTime" member is omitted from the output rather than written as null;
    /// reading JSON that lacks it also leaves it null.
    /// </summary>
    [JsonProperty("endTime", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public System.DateTimeOffset? EndTime { get; set; }

    /// <summary>
    /// Null and empty differ on the wire: null drops "locations" entirely, while an empty
    /// collection is written as [].
    /// </summary>
    [JsonProperty("locations", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<FileLocationDto>? Locations { get; set; }

    [JsonProperty("importMetadata", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ImportMetadataDto? ImportMetadata { get; set; }

    /// <summary>
    /// The serializer fills this dictionary with every JSON member not mapped to a property and
    /// writes its entries back beside the named ones on serialization.
    /// </summary>
    [JsonExtensionData]
    public IDictionary<string, object?> AdditionalProperties
    {
        // The first read creates an empty dictionary and caches it, so later reads and the
        // serializer's additions all hit the same instance. Assigning null makes the next read
        // create a fresh empty one, so the getter never returns null.
        get => _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object?>());
        set => _additionalProperties = value;
    }
}

[global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
public class ChunkDto
{
    private IDictionary<string, object?>? _additionalProperties;

    /// <summary>
    /// Offset and Length are longs, so a chunk can address positions past the 2 GB limit of int.
    /// </summary>
    [JsonProperty("offset", Required = Required.Always)]
    public long Offset { get; set; }

    [JsonProperty("length", Required = Required.Always)]
    public long Length { get; set; }

    [JsonProperty("method", Required = Required.Always)]
    public string Method { get; set; } = default!;

    [JsonProperty("url", Required = Required.Always)]
    public string Url { get; set; } = default!;

    [JsonExtensionData]
    public IDictionary<string, object?> AdditionalProperties
    {
        get => _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object?>());
        set => _additionalProperties = value;
    }

    /// <summary>
    /// Starts as an empty collection so that a newly built chunk serializes "headers": [] instead
    /// of throwing, since Required.Always also rejects a null value when writing.
    /// </summary>
    [JsonProperty("headers", Required = Required.Always)]
    public ICollection<ContinuationHeaderDto> Headers { get; set; } = new System.Collections.ObjectModel.Collection<ContinuationHeaderDto>();

}

[global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
public class EvidenceFileDto
{
    private IDictionary<string, object?>? _additionalProperties;

    [JsonProperty("agencyId", Required = Required.Always)]
    public string AgencyId { get; set; } = default!;

    /// <summary>
    /// StringEnumConverter writes the enum member's name as a JSON string rather than its numeric
    /// value, and reads that name back in.
    /// </summary>
    [JsonProperty("assetStorageType", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public AssetStorageTypeDto AssetStorageType { get; set; }

    /// <summary>
    /// Like the other nullable members here, a null value is omitted on output, so callers cannot
    /// tell an absent "purgedTime" from an explicit null in the JSON they read.
    /// </summary>
    [JsonProperty("purgedTime", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public System.DateTimeOffset? PurgedTime { get; set; }

    [JsonProperty("fileName", Required = Required.Always)]
    public string FileName { get; set; } = default!;

    [JsonProperty("endTime", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public System.DateTimeOffset? EndTime { get; set; }

    [JsonProperty("uploadedTime", Required = Required.Always)]
    public System.DateTimeOffset UploadedTime { get; set; }

    [JsonProperty("mimeType", Required = Required.Always)]
    public string MimeType { get; set; } = default!;

    [JsonProperty("ownerId", Required = Required.Always)]
    public string OwnerId { get; set; } = default!;

    [JsonProperty("ownerDisplayName", Required = Required.Always)]
    public string OwnerDisplayName { get; set; } = default!;

    [JsonProperty("startTime", Required = Required.Always)]
    public System.DateTimeOffset StartTime { get; set; }

    [JsonProperty("evidenceId", Required = Required.Always)]
    public string EvidenceId { get; set; } = default!;

    /// <summary>
    /// Required even when the size is zero; a JSON document without "fileSize" fails to
    /// deserialize.
    /// </summary>
    [JsonProperty("fileSize", Required = Required.Always)]
    public long FileSize { get; set; }

    [JsonProperty("thumbnailStatus", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public ArtifactStatus ThumbnailStatus { get; set; }

    [JsonProperty("state", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public AssetStateDto State { get; set; }

    [JsonProperty("attachmentId", Required = Required.Always)]
    public string AttachmentId { get; set; } = default!;

    [JsonProperty("contentLink", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? ContentLink { get; set; }

    /// <summary>
    /// Left null when the JSON has no "caseNumbers", so callers must check for null before
    /// enumerating.
    /// </summary>
    [JsonProperty("caseNumbers", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<string>? CaseNumbers { get; set; }

    [JsonProperty("textualTags", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<ResponseTextualTagDto>? TextualTags { get; set; }

    [JsonProperty("enumeratedTags", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<EnumeratedTagDto>? EnumeratedTags { get; set; }

    [JsonProperty("importMetadata", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ImportMetadataDto? ImportMetadata { get; set; }

    [JsonExtensionData]
    public IDictionary<string, object?> AdditionalProperties
    {
        get => _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object?>());
        set => _additionalProperties = value;
    }

    /// <summary>
    /// Created up front so that the required "chainOfCustody" member is never null on output, even
    /// before any value is assigned.
    /// </summary>
    [JsonProperty("chainOfCustody", Required = Required.Always)]
    public ResponseChainOfCustodyDto ChainOfCustody { get; set; } = new ResponseChainOfCustodyDto();

    /// <summary>
    /// Same up-front construction as ChainOfCustody; deserialization replaces it with the object
    /// read from JSON.
    /// </summary>
    [JsonProperty("antivirusScan", Required = Required.Always)]
    public AntivirusStatusDto AntivirusScan { get; set; } = new AntivirusStatusDto();

}

[global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
public class ResponseTextualTagDto
{
    /// <summary>
    /// Lazy backing store for AdditionalProperties, with the same rules as the other types.
    /// </summary>
    private IDictionary<string, object?>? _additionalProperties;

    /// <summary>
    /// The UUID for the tag category.
    /// </summary>
    [JsonProperty("tagCategoryId", Required = Required.Always)]
    public string TagCategoryId { get; set; } = default!;

    /// <summary>
    /// The tag display name to be shown in the UI
    /// </summary>
    [JsonProperty("displayName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? DisplayName { get; set; }

    /// <summary>
    /// [System defined property]
    /// </summary>
    [JsonProperty("isEnabled", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool? IsEnabled { get; set; }

    /// <summary>
    /// The only member that differs from EnumeratedTagDto: this tag kind carries free-text strings,
    /// while the enumerated kind carries a list of value objects.
    /// </summary>
    [JsonProperty("textValues", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<string>? TextValues { get; set; }

    [JsonExtensionData]
    public IDictionary<string, object?> AdditionalProperties
    {
        get => _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object?>());
        set => _additionalProperties = value;
    }

}

[global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
public class EnumeratedTagDto
{
    private IDictionary<string, object?>? _additionalProperties;

    /// <summary>
    /// The UUID for the tag category.
    /// </summary>
    [JsonProperty("tagCategoryId", Required = Required.Always)]
    public string TagCategoryId { get; set; } = default!;

    /// <summary>
    /// The tag display name to be shown in the UI
    /// </summary>
    [JsonProperty("displayName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? DisplayName { get; set; }

    /// <summary>
    /// [System defined property]
    /// </summary>
    [JsonProperty("isEnabled", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool? IsEnabled { get; set; }

    /// <summary>
    /// Null when the JSON has no "values" member, and never an empty placeholder, because no
    /// initializer is set.
    /// </summary>
    [JsonProperty("values", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<EnumeratedTagValueDto>? Values { get; set; }

    [JsonExtensionData]
    public IDictionary<string, object?> AdditionalProperties
    {
        get => _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object?>());
        set => _additionalProperties = value;
    }

}

[global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
public class ImportMetadataDto
{
    private IDictionary<string, object?>? _additionalProperties;

    /// <summary>
    /// Nullable enum: a missing "method" leaves it null, and when a value is present the converter
    /// maps between the JSON string and the enum member name.
    /// </summary>
    [JsonProperty("method", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(StringEnumConverter))]
    public ImportMetadataDtoMethod? Method { get; set; }

    [JsonProperty("originalFileName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? OriginalFileName { get; set; }

    /// <summary>
    /// Optional timestamp; when null it is not written, unlike the required timestamps on the other
    /// types.
    /// </summary>
    [JsonProperty("date", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public System.DateTimeOffset? Date { get; set; }

    [JsonExtensionData]
    public IDictionary<string, object?> AdditionalProperties
    {
        get => _additionalProperties ?? (_additionalProperties = new global::System.Collections.Generic.Dictionary<string, object?>());
        set => _additionalProperties = value;
    }
}

/// <summary>
/// Unlike the other types, it has no extension-data dictionary, so JSON members it doesn't name are
/// not carried back out when it is serialized.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
public class FileLocationDto
{
    /// <summary>
    /// Latitude and longitude are required doubles; the attributes check only that they are
    /// present, not that they lie in any range.
    /// </summary>
    [JsonProperty("latitude", Required = Required.Always)]
    public double Latitude { get; set; }

    [JsonProperty("longitude", Required = Required.Always)]
    public double Longitude { get; set; }

    [JsonProperty("altitude", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public double? Altitude { get; set; }

    [JsonProperty("direction", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public double? Direction { get; set; }

    [JsonProperty("horizontalAccuracy", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public double? HorizontalAccuracy { get; set; }

    /// <summary>
    /// Required, unlike the optional measurements around it, so every location must carry a capture
    /// time.
    /// </summary>
    [JsonProperty("captureTime", Required = Required.Always)]
    public System.DateTimeOffset CaptureTime { get; set; }

    /// <summary>
    /// Optional enum written by name; a null value is left out of the output.
    /// </summary>
    [JsonProperty("source", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(StringEnumConverter))]
    public FileLocationDtoSource? Source { get; set; }

}
