/*
 * The six master entity kinds, serialized lowercase; Person is declared first and so is the enum
 * default, which differs from a null MasterEntity? on IHasEntity.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared
{
    public enum MasterEntity
    {
        [EnumMember(Value = "person")]
        Person,
        [EnumMember(Value = "vehicle")]
        Vehicle,
        [EnumMember(Value = "organization")]
        Organization,
        [EnumMember(Value = "incident")]
        Incident,
        [EnumMember(Value = "property")]
        Property,
        [EnumMember(Value = "location")]
        Location,
    }
}
