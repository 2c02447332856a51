/*
 * Lookup kinds, with wire names address and intersection.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

public enum LookupType
{
    [EnumMember(Value = "address")] Address,
    [EnumMember(Value = "intersection")] Intersection
}
