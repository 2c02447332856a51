/*
 * Change operations, exchanged as their EnumMember strings; IsDelete checks only DELETE.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Distribution.Change
{
    public enum ChangeOperation
    {
        [EnumMember(Value = "CREATE")] CREATE,
        [EnumMember(Value = "UPDATE")] UPDATE,
        [EnumMember(Value = "DELETE")] DELETE
    }
}
