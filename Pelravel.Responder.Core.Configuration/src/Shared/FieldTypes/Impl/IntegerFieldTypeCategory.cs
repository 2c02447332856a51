/*
 * Integer field categories. The EnumMember text, such as measurement, is the name used by
 * EnumMember-aware serializers.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

public enum IntegerFieldTypeCategory
{
    [EnumMember(Value = "measurement")] Measurement,
    [EnumMember(Value = "currency")] Currency,
    [EnumMember(Value = "year")] Year,
    [EnumMember(Value = "generic")] Generic
}
