/*
 * Real field categories. Unlike IntegerFieldTypeCategory, this enum has no year member.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

public enum RealFieldTypeCategory
{
    [EnumMember(Value = "measurement")] Measurement,
    [EnumMember(Value = "currency")] Currency,
    [EnumMember(Value = "generic")] Generic
}
