namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

/// <summary>
///     Represents the <see cref="IRealFieldTypeSpec" /> field specification.
/// </summary>
/// <seealso cref="Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.IRealFieldTypeSpec" />
public class RealFieldTypeSpec : IRealFieldTypeSpec
{
    /// <summary>
    ///     Gets the type of the field.
    /// </summary>
    /// <value>
    ///     <see cref="FieldTypeType" />.
    /// </value>
    [JsonProperty("type", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public FieldTypeType Type { get; set; } = FieldTypeType.Real;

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

    /// <summary>Gets or sets the category.</summary>
    /// <value>The category.</value>
    [JsonProperty("category", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public RealFieldTypeCategory Category { get; set; }

    /// <summary>Gets or sets the unit.</summary>
    /// <value>The unit.</value>
    [JsonProperty("unit", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(StringEnumConverter))]
    public RealFieldTypeUnit? Unit { get; set; }

    /// <summary>Gets or sets the minimum value.</summary>
    /// <value>The minimum value.</value>
    [JsonProperty("minValue", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public double? MinValue { get; set; }

    /// <summary>Gets or sets the maximum value.</summary>
    /// <value>The maximum value.</value>
    [JsonProperty("maxValue", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public double? MaxValue { get; set; }

    /// <summary>
    ///     Gets or sets the exclusive minimum value.
    /// </summary>
    /// <value>
    ///     The exclusive minimum value.
    /// </value>
    [JsonProperty("exclusiveMinValue", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public double? ExclusiveMinValue { get; set; }

    /// <summary>
    ///     Gets or sets the exclusive maximum value.
    /// </summary>
    /// <value>
    ///     The exclusive maximum value.
    /// </value>
    [JsonProperty("exclusiveMaxValue", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public double? ExclusiveMaxValue { get; set; }

    /// <summary>
    ///     Gets or sets the default.
    /// </summary>
    /// <value>
    ///     The default.
    /// </value>
    [JsonProperty("default", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public double? Default { get; set; }
}
