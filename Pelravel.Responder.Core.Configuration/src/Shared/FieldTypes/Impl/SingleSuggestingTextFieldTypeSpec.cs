/*
 * Describes the JSON shape of a text field type that suggests values from a code table. It carries
 * the same text rules as the plain text spec (category, variant, pattern with error messages,
 * length bounds, case, default) plus a code table name, a required suggesting code binding,
 * optional per-locale binding overrides and an optional restriction. Required.Always entries must
 * be present and non-null on read; optional ones stay null when absent and are omitted on write
 * when null.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Restrictions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

public class SingleSuggestingTextFieldTypeSpec : ISingleSuggestingTextFieldTypeSpec
{
    [JsonProperty("name", Required = Required.Always)]
    public string Name { get; set; }

    [JsonProperty("copyable", Required = Required.Always)]
    public bool Copyable { get; set; }

    [JsonProperty("type", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public FieldTypeType Type { get; set; } = FieldTypeType.SuggestingText;

    [JsonProperty("category", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public TextFieldTypeCategory Category { get; set; }

    [JsonProperty("variant", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public TextFieldTypeVariant Variant { get; set; }

    /// <summary>
    /// Kept as a raw string; nothing here compiles or checks it as a pattern.
    /// </summary>
    [JsonProperty("pattern", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public string Pattern { get; set; }

    [JsonProperty("patternError", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public string PatternError { get; set; }

    [JsonProperty("patternErrorTranslations", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public ICollection<Translation> PatternErrorTranslations { get; set; }

    /// <summary>
    /// Nullable so that an absent bound reads as null instead of zero, and a null bound is left out
    /// on write.
    /// </summary>
    [JsonProperty("minLength", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public int? MinLength { get; set; }

    [JsonProperty("maxLength", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public int? MaxLength { get; set; }

    [JsonProperty("case", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public TextFieldTypeCase Case { get; set; }

    [JsonProperty("default", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public string Default { get; set; }

    [JsonProperty("codeTable", Required = Required.Always)]
    public string CodeTable { get; set; }

    /// <summary>
    /// The pre-created SharedSuggestingTextCodeFieldTypeBinding gives Json.NET a concrete object to
    /// fill for this interface-typed property under its default object-creation handling.
    /// </summary>
    [JsonProperty("codeBinding", Required = Required.Always)]
    public ISuggestingTextCodeFieldTypeBinding CodeBinding { get; set; } = new SharedSuggestingTextCodeFieldTypeBinding();

    [JsonProperty("codeBindingTranslations", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public ICollection<TranslatedSuggestTextFieldTypeCodeBinding> CodeBindingTranslations { get; set; }

    /// <summary>
    /// Shares the ChoiceRestriction type with the choice spec; null when not given.
    /// </summary>
    [JsonProperty("restriction", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public ChoiceRestriction Restriction { get; set; }
}
