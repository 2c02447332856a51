/*
 * Form section kinds; the strings match those used for record and list.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Section;

using System.Runtime.Serialization;

public enum FormSectionKind
{
    [EnumMember(Value = "record")]
    Record,

    [EnumMember(Value = "list")]
    List
}
