/*
 * Text input variants read through ISharedTextFieldTypeSpec.Variant. Each EnumMember gives the
 * camelCase serialized name; for example, PostalCode is written as postalCode. LowerCaseWord has
 * value zero, so an unset variant reads as LowerCaseWord.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

public enum TextFieldTypeVariant
{
    [EnumMember(Value = "lowerCaseWord")] LowerCaseWord,
    [EnumMember(Value = "upperCaseWord")] UpperCaseWord,
    [EnumMember(Value = "sentence")] Sentence,
    [EnumMember(Value = "title")] Title,
    [EnumMember(Value = "multiline")] Multiline,
    [EnumMember(Value = "numeric")] Numeric,
    [EnumMember(Value = "name")] Name,
    [EnumMember(Value = "email")] Email,
    [EnumMember(Value = "address")] Address,
    [EnumMember(Value = "postalCode")] PostalCode,
    [EnumMember(Value = "credential")] Credential,
    [EnumMember(Value = "url")] Url,
    [EnumMember(Value = "telephone")] Telephone
}
