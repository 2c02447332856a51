/*
 * Distance units with serialized names from EnumMember; mile is "M" and meter is "m", so matching
 * on these names must keep case.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Cad.Services.Models.Hazards;

public enum CadUnitOfMeasure
{
    [EnumMember(Value = "M")]
    Mile,
    [EnumMember(Value = "km")]
    Kilometer,
    [EnumMember(Value = "ft")]
    Foot,
    [EnumMember(Value = "m")]
    Meter
}
