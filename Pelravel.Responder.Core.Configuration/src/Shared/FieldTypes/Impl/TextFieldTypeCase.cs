/*
 * Letter case rule for text fields. Mixed has value zero, so it is the default.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

public enum TextFieldTypeCase
{
    [EnumMember(Value = "mixed")] Mixed,
    [EnumMember(Value = "upper")] Upper,
    [EnumMember(Value = "lower")] Lower
}
