/*
 * Address proximity levels with wire names far, near and here. Far has value zero, so it is the
 * default.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

public enum AddressFieldTypeProximity
{
    [EnumMember(Value = "far")] Far,
    [EnumMember(Value = "near")] Near,
    [EnumMember(Value = "here")] Here
}
