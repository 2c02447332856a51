/*
 * Release stages from alpha through beta and field trial to released; Alpha is declared first and
 * so is the zero default.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared
{
    public enum Experimental
    {
        [EnumMember(Value = "alpha")]
        Alpha,

        [EnumMember(Value = "beta")]
        Beta,

        [EnumMember(Value = "fieldTrial")]
        FieldTrial,

        [EnumMember(Value = "released")]
        Released,
    }
}
