/*
 * Text category, generic or semantic, read through ISharedTextFieldTypeSpec.Category.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

public enum TextFieldTypeCategory
{
    [EnumMember(Value = "generic")] Generic,
    [EnumMember(Value = "semantic")] Semantic
}
