/*
 * Kinds of title component. The wire names match the titleType strings that ITitleComponent maps
 * to classes.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Title;

public enum TitleComponentTitleType
{
    [EnumMember(Value = "text")] Text,
    [EnumMember(Value = "fieldValue")] FieldValue,
    [EnumMember(Value = "separator")] Separator
}
