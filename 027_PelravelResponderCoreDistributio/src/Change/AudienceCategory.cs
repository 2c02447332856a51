using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Distribution.Change
{
    public enum AudienceCategory
    {
        [EnumMember(Value = "USER")] USER,
        [EnumMember(Value = "TENANT")] TENANT,
        [EnumMember(Value = "USER_DEVICE")] USER_DEVICE
    }
}
