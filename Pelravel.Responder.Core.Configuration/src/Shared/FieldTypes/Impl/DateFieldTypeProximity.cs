/*
 * Date proximity from far past to far future. The same four wire names recur in the time,
 * timestamp and year-month proximity enums, each a separate type.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl
{
    public enum DateFieldTypeProximity
    {
        [EnumMember(Value = "farPast")] FarPast,
        [EnumMember(Value = "nearPast")] NearPast,
        [EnumMember(Value = "nearFuture")] NearFuture,
        [EnumMember(Value = "farFuture")] FarFuture
    }
}
