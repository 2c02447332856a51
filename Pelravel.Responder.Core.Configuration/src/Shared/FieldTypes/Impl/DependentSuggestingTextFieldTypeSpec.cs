namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

using System;
using System.Collections.Generic;

using JsonSubTypes;

using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Restrictions;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

/// <summary>
///     Represents the <see cref="IDependentSuggestingTextFieldTypeSpec" /> field specification.
/// </summary>
/// <seealso cref="Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.IDependentSuggestingTextFieldTypeSpec" />
public class DependentSuggestingTextFieldTypeSpec : IDependentSuggestingTextFieldTypeSpec
{
    /// <summary>
    ///     Gets the type of the field.
    /// </summary>
    /// <value>
    ///     <see cref="FieldTypeType" />.
    /// </value>
    [JsonProperty("type", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public FieldTypeType Type { get; set; } = FieldTypeType.DependentSuggestingText;

    // The code binding
    [JsonProperty("codeBinding", Required = Required.Always)]
    public ISuggestingTextCodeFieldTypeBinding CodeBinding { get; set; } = new SharedSuggestingTextCodeFieldTypeBinding();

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
    public TextFieldTypeCategory Category { get; set; }

    /// <summary>Gets or sets the variant.</summary>
    /// <value>The variant.</value>
    [JsonProperty("variant", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public TextFieldTypeVariant Variant { get; set; }

    /// <summary>Gets or sets the pattern.</summary>
    /// <value>The pattern.</value>
    [JsonProperty("pattern", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string Pattern { get; set; }

    /// <summary>Gets or sets the pattern error.</summary>
    /// <value>The pattern error.</value>
    [JsonProperty("patternError", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string PatternError { get; set; }

    /// <summary>
    ///     Gets or sets the pattern error translations.
    /// </summary>
    /// <value>
    ///     The pattern error translations.
    /// </value>
    /// <remarks>
    ///     The translation IDs pair to the same constant that identifies the translations in @link{QuestionSpec.PromptTranslations}.
    /// </remarks>
    [JsonProperty("patternErrorTranslations", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<Translation> PatternErrorTranslations { get; set; }

    /// <summary>Gets or sets the minimum length of the value specified.</summary>
    /// <value>The minimum length of the value.</value>
    [JsonProperty("minLength", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public int? MinLength { get; set; }

    /// <summary>Gets or sets the maximum length of the value specified.</summary>
    /// <value>The maximum length of the value.</value>
    [JsonProperty("maxLength", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public int? MaxLength { get; set; }

    /// <summary>Gets or sets the case for the text in this field.</summary>
    /// <value>The case.</value>
    [JsonProperty("case", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public TextFieldTypeCase Case { get; set; }

    /// <summary>
    ///     Gets or sets the default.
    /// </summary>
    /// <value>
    ///     The default.
    /// </value>
    [JsonProperty("default", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string Default { get; set; }

    /// <summary>
    ///     Gets or sets the code table.
    /// </summary>
    /// <value>
    ///     The code table.
    /// </value>
    [JsonProperty("codeTable", Required = Required.Always)]
    public string CodeTable { get; set; }

    /// <summary>
    ///     Gets or sets the code binding translations.
    /// </summary>
    /// <value>
    ///     The code binding translations.
    /// </value>
    /// <remarks>
    ///     The translation IDs pair to the same constant that identifies the translations in @link{QuestionSpec.PromptTranslations}.
    /// </remarks>
    [JsonProperty("codeBindingTranslations", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<TranslatedSuggestTextFieldTypeCodeBinding> CodeBindingTranslations { get; set; }

    /// <summary>Gets or sets the restriction.</summary>
    /// <value>The restriction.</value>
    [JsonProperty("restriction", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ChoiceRestriction Restriction { get; set; }
}
