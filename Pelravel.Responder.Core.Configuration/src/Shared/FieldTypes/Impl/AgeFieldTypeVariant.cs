/*
 * Age input variants. Each EnumMember gives the camelCase name used by EnumMember-aware
 * serializers; for example, P1Ibr is written as p1Ibr.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

public enum AgeFieldTypeVariant
{
    [EnumMember(Value = "p1Ibr")] P1Ibr,
    [EnumMember(Value = "ibrExact")] IbrExact,
    [EnumMember(Value = "ibrRange")] IbrRange,
    [EnumMember(Value = "range")] Range,
    [EnumMember(Value = "whole")] Whole
}
