/*
 * Feature names serialized as camelCase strings, e.g. RecordsSearch as "recordsSearch"; the enum
 * has seven members, and CommonQuery shares its string "commonQuery" with the search category
 * enums.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared
{
    public enum FeatureFlag
    {
        [EnumMember(Value = "aware")]
        Aware,

        [EnumMember(Value = "cad")]
        Cad,

        [EnumMember(Value = "commonQuery")]
        CommonQuery,

        [EnumMember(Value = "notes")]
        Notes,

        [EnumMember(Value = "recordsSearch")]
        RecordsSearch,

        [EnumMember(Value = "importMedia")]
        ImportMedia,

        [EnumMember(Value = "biometricUnlock")]
        BiometricUnlock,
    }
}
