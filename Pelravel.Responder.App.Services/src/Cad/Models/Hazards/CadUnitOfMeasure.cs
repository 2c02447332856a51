/*
 * Distance units with their serialised names. Mile is "M" and Meter is "m", so matching these
 * names must respect case.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.App.Services.Cad.Models.Hazards
{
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
}
