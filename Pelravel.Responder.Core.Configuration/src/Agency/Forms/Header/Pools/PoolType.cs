/*
 * Pool types whose strings match IPool's subtype keys.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Pools;

using System.Runtime.Serialization;

public enum PoolType
{
    [EnumMember(Value = "static")]
    Static,

    [EnumMember(Value = "choose")]
    Choose
}
