/*
 * Audience kinds, which StringEnumConverter in ChangeDetails reads and writes as their EnumMember
 * strings, such as "USER_DEVICE".
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Distribution.Change
{
    public enum AudienceCategory
    {
        [EnumMember(Value = "USER")] User,
        [EnumMember(Value = "TENANT")] Tenant,
        [EnumMember(Value = "USER_DEVICE")] UserDevice,
        [EnumMember(Value = "PUBLIC")] Public
    }
}
