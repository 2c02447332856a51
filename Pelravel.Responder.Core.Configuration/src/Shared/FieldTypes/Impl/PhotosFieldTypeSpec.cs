namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

/// <summary>
///     Represents the <see cref="IPhotosFieldTypeSpec" /> field specification.
/// </summary>
/// <seealso cref="Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.IPhotosFieldTypeSpec" />
public class PhotosFieldTypeSpec : IPhotosFieldTypeSpec
{
    /// <summary>
    ///     Gets the type of the field.
    /// </summary>
    /// <value>
    ///     <see cref="FieldTypeType" />.
    /// </value>
    [JsonProperty("type", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public FieldTypeType Type { get; set; } = FieldTypeType.Photos;

    /// <summary>Gets or sets the name.</summary>
    /// <value>The name.</value>
    [JsonProperty("name", Required = Required.Always)]
    public string Name { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether this <see cref="IFieldTypeSpec" /> is copyable.
    /// </summary>
    /// <value><see langword="true" /> if copyable; otherwise, <see langword="false" />.</value>
    /// <remarks>
    ///     "What is Copyable?" questionnaire writers might ask. "Copyable" specifies whether a question or answer choice text can be copied and pasted
    ///     into another part of the same questionnaire by the questionnaire writer.
    /// </remarks>
    [JsonProperty("copyable", Required = Required.Always)]
    public bool Copyable { get; set; }

    /// <summary>Gets or sets the maximum count of the photos permitted to be attached.</summary>
    /// <value>The maximum count.</value>
    [JsonProperty("maxCount", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public int? MaxCount { get; set; }
}
