/*
 * Kinds of title spec, matching the titleType strings that ITitleSpec maps.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Title;

public enum TitleTitleType
{
    [EnumMember(Value = "text")] Text,
    [EnumMember(Value = "concatenate")] Concatenate
}
